/*
 * Streams HTTP downloads into a caller's stream through one shared HttpClient, blocking until
 * done, reporting fractional progress and optionally hashing each chunk. DownloadWithHash then
 * checks that hash against an expected hex digest, after the bytes are already in output.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;

namespace Prestarter
{
    internal static class SharedHttpClient
    {
        private static readonly HttpClient Client = new HttpClient();

        public static void DownloadWithHash(string url, string checksum, HashAlgorithm algorithm, Stream output, Action<double> progress)
        {
            Download(url, output, progress, algorithm);
            // An empty final block completes the hash that Download fed chunk by chunk; Hash
            // cannot be read before this.
            algorithm.TransformFinalBlock(new byte[0], 0, 0);
            var actual = BitConverter.ToString(algorithm.Hash).Replace("-", string.Empty).ToLowerInvariant();

            // Case is ignored, so an upper-case expected digest also matches.
            if (!string.Equals(actual, checksum, StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception(string.Format("Checksum mismatch for {0}: expected {1}, got {2}", url, checksum, actual));
            }
        }

        public static void Download(string url, Stream output, Action<double> progress, HashAlgorithm algorithm = null)
        {
            // ResponseHeadersRead returns once headers arrive, so the body streams instead of
            // buffering in memory.
            using (var response = Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult())
            {
                response.EnsureSuccessStatusCode();
                var length = response.Content.Headers.ContentLength;

                using (var input = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
                {
                    var buffer = new byte[81920];
                    long done = 0;
                    int read;

                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        algorithm?.TransformBlock(buffer, 0, read, null, 0);
                        done += read;

                        // Length is nullable and null > 0 is false, so without Content-Length no
                        // progress is sent; 40960 of 81920 bytes reports 0.5.
                        if (length > 0)
                        {
                            progress((double)done / length.Value);
                        }
                    }
                }
            }
        }
    }
}
