// Stand-in for UniRx's ObservableWWW: a real HTTP POST (sent at subscribe, so the frame loop waits for it) answered on the next frame.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Disposables;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class ObservableWWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public static IObservable<string> Post(string url, WWWForm content) =>
            Rx.Create<string>(o =>
            {
                int gen = FrameScheduler.Generation;
                bool disposed = false;
                try
                {
                    var req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(content.data) };
                    // Always URL-encoded, whereas Unity uses the form's own headers.
                    req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    using var res = http.Send(req);
                    string text = res.Content.ReadAsStringAsync().Result;
                    // HTTP errors raise a plain Exception with status and body; UniRx raises
                    // WWWErrorException.
                    if (!res.IsSuccessStatusCode) throw new Exception((int)res.StatusCode + " " + res.ReasonPhrase + " " + text);
                    FrameScheduler.Post(gen, () => { if (!disposed) { o.OnNext(text); o.OnCompleted(); } });
                }
                catch (Exception e)
                {
                    FrameScheduler.Post(gen, () => { if (!disposed) o.OnError(e); });
                }
                return Disposable.Create(() => disposed = true);
            });
    }
}
