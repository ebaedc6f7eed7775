// Stand-in for UnityEngine.WWW (Unity engine): a real HTTP GET through HttpClient with a short timeout.
// To keep runs repeatable in game time, the first access to any result (keepWaiting when
// yielded, text, error) waits for the request to finish, so a yielded WWW resumes on the next
// frame. Without a network the request fails and `error` says why.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };
        private readonly Task _request;
        private byte[] _bytes = new byte[0];
        private string _error;
        private bool _finished;

        public WWW(string url)
        {
            _request = Task.Run(() => Fetch(url));
        }

        public override bool keepWaiting
        {
            get
            {
                Finish();
                return false;
            }
        }

        public string error
        {
            get
            {
                Finish();
                return _error;
            }
        }

        public string text
        {
            get
            {
                Finish();
                return Encoding.UTF8.GetString(_bytes);
            }
        }

        public void Dispose()
        {
        }

        private async Task Fetch(string address)
        {
            try
            {
                using (HttpResponseMessage response = await Client.GetAsync(address).ConfigureAwait(false))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                _bytes = new byte[0];
                _error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
        }

        private void Finish()
        {
            if (_finished)
            {
                return;
            }
            try
            {
                _request.Wait();
            }
            catch (AggregateException e)
            {
                _error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            _finished = true;
        }
    }
}
