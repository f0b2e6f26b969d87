// Stand-in for UniRx's ObservableWWW: a real HTTP POST whose answer arrives on the frame loop.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class ObservableWWW
    {
        static readonly HttpClient http = new HttpClient();

        public static IObservable<string> Post(string url, WWWForm content) =>
            Rx.Create<string>(o =>
            {
                var cts = new CancellationTokenSource();
                int gen = FrameScheduler.Generation;
                byte[] body = content.data;
                Task.Run(async () =>
                {
                    try
                    {
                        var req = new ByteArrayContent(body);
                        req.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        using var res = await http.PostAsync(url, req, cts.Token);
                        string text = await res.Content.ReadAsStringAsync();
                        if (!res.IsSuccessStatusCode) throw new Exception((int)res.StatusCode + " " + res.ReasonPhrase + " " + text);
                        FrameScheduler.Post(gen, () => { o.OnNext(text); o.OnCompleted(); });
                    }
                    catch (Exception e)
                    {
                        if (!cts.IsCancellationRequested) FrameScheduler.Post(gen, () => o.OnError(e));
                    }
                });
                return Disposable.Create(cts.Cancel);
            });
    }
}
