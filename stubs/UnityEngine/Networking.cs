// Stand-in for Unity's engine (not the real engine): WWW and Ping, which download and ping for real.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        volatile bool done;
        string m_Text = "";
        string m_Error;

        public WWW(string url)
        {
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                ReadFile(url);
                return;
            }
            Engine.inFlight.Add(Task.Run(() => Download(url)));
        }

        void ReadFile(string url)
        {
            string path = url.Substring("file://".Length);
            int query = path.IndexOf('?');
            if (query >= 0)
                path = path.Substring(0, query);
            path = Uri.UnescapeDataString(path);
            try
            {
                m_Text = File.ReadAllText(path, Encoding.UTF8);
            }
            catch (Exception e)
            {
                m_Error = "Couldn't open file " + path + ": " + e.Message;
            }
            done = true;
        }

        async Task Download(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
                {
                    m_Text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            done = true;
        }

        public bool isDone => done;
        public string text => done ? m_Text : "";
        public string error => done ? m_Error : null;
        public override bool keepWaiting => !done;

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity's WWW, which disposes its underlying web
        /// request and so aborts a download that is still running.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class Ping
    {
        volatile bool done;
        volatile int m_Time = -1;

        public Ping(string address)
        {
            ip = address;
            Engine.inFlight.Add(Task.Run(() =>
            {
                try
                {
                    using (var ping = new System.Net.NetworkInformation.Ping())
                    {
                        // System.Net's Ping also resolves host names in this stub, while Unity's
                        // Ping expects an IP address in dot notation.
                        var reply = ping.Send(address, 2000);
                        if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                            m_Time = (int)reply.RoundtripTime;
                    }
                }
                catch (Exception)
                {
                }
                done = true;
            }));
        }

        public string ip { get; private set; }
        public bool isDone => done;
        public int time => m_Time;
    }
}
