/*
 * Downloads a URL into a Stream with up to five attempts, retrying only when a request throws, for
 * example on the 15-second timeout. Any HTTP response ends the loop: only a 200 with content
 * yields a stream, and anything else returns null.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.IO;

namespace SOLLAZO
{
    public class JKNet
    {
        public static async Task<Stream> JKHttpClient(string url)
        {
            // A null or empty URL returns null at once, without a request.
            if (url == null || url.Length == 0)
            {
                return null;
            }

            int abbruchCounter = 0;
            Stream dataStream = null;
            while (abbruchCounter < 5)
            {
                // Delays grow linearly: 500 ms before attempt 2 and 1000 ms before attempt 3, up
                // to 2000 ms before attempt 5. Three failures followed by a success wait 3000 ms
                // in total.
                if (abbruchCounter > 0)
                {
                    JKTools.JKLog("SOLLAZO#162# JKHttpClient fehlgeschlagen Versuch: " + abbruchCounter);
                    await Task.Delay(abbruchCounter * 500).ConfigureAwait(false);
                }
                abbruchCounter++;
                HttpClient client = new HttpClient();
                try
                {
                    client.Timeout = TimeSpan.FromSeconds(15);
                    var requestResponse = await client.GetAsync(url, HttpCompletionOption.ResponseContentRead);
                    if (requestResponse.IsSuccessStatusCode == false)
                    {
                        JKTools.JKLog("SOLLAZO#151# JKHttpClient " + requestResponse.StatusCode + ", url: " + url);
                    }
                    if (requestResponse.StatusCode == System.Net.HttpStatusCode.OK && requestResponse.Content != null)
                    {
                        dataStream = await requestResponse.Content.ReadAsStreamAsync().ConfigureAwait(false);
                    }
                    else
                    {
                        JKTools.JKLog("SOLLAZO#151b# JKHttpClient " + requestResponse.StatusCode + ", url: " + url);
                    }
                    // Moving the counter past 5 leaves the loop after any response, so non-OK
                    // statuses are not retried.
                    abbruchCounter = 10;
                }
                catch (Exception e)
                {
                    JKTools.JKLog("SOLLAZO#161# JKHttpClient url: " + url + ", " + e.Message);
                }
                finally
                {
                    client.Dispose();
                }
            }
            return dataStream;
        }
    }
}
