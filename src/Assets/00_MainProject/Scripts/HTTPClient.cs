/*
 * Awaits use ConfigureAwait(false), so the network and read steps may run off the main thread.
 * Only the queued task touches the handler and the callback. Each call creates its own
 * cancellation source and disposes it before queuing.
 */
using System;
using System.Collections;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using AL;

// 서버에 패킷({"type":"req","cmd":..,"param":{..}})을 POST로 보내고,
// 응답({"type":"res","cmd":..,"err":..,"evt":[{"cmd":..,"param":{..}}, ..]})의 evt를 handler의 evt<Cmd>(IDictionary)로 전달한 뒤
// 결과 콜백을 부른다 (성공: null, 실패: 에러).
// 응답 처리는 Global.Inst.PushTask로 메인 스레드(프레임)에서 실행된다.
public class HTTPClient
{
	private const int CUSTOM_TIMEOUT_SECONDS = 15;

	/// <summary>
	/// With an infinite default timeout, a request made without the custom timeout waits until the
	/// server or the network ends it.
	/// </summary>
	private static readonly HttpClient s_HttpClient = new HttpClient() { Timeout = Timeout.InfiniteTimeSpan };

	private object m_Handler;
	private string m_URL;
	private bool m_UseCustomTimeout;

	public HTTPClient(object handler, string url)
	{
		m_Handler = handler;
		m_URL = url;
	}

	public void SetUseCustomTimeout(bool useCustomTimeout)
	{
		m_UseCustomTimeout = useCustomTimeout;
	}

	public async void ALERequest(string packet, Action<object> cb)
	{
		string response = null;
		object error = null;

		using (var cts = new CancellationTokenSource())
		{
			// When the flag is on, the token cancels after 15 seconds, and the resulting
			// OperationCanceledException is reported as the "timeout" error.
			if (m_UseCustomTimeout)
				cts.CancelAfter(TimeSpan.FromSeconds(CUSTOM_TIMEOUT_SECONDS));

			try
			{
				var content = new StringContent(packet, Encoding.UTF8, "application/json");
				using (var res = await s_HttpClient.PostAsync(m_URL, content, cts.Token).ConfigureAwait(false))
				{
					response = await res.Content.ReadAsStringAsync().ConfigureAwait(false);
					// For a non-success status the body is still read, but the error becomes the
					// status code as text, such as "500", and Dispatch is then skipped.
					if (!res.IsSuccessStatusCode)
						error = Util.StringFormat("{0}", (int)res.StatusCode);
				}
			}
			catch (OperationCanceledException)
			{
				error = "timeout";
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		Global.Inst.PushTask(() =>
		{
			// Evt handlers run only when the transport succeeded; the server's "err" value
			// returned by Dispatch then goes to the callback.
			if (error == null)
				error = Dispatch(response);

			if (cb != null)
				cb(error);
		});
	}

	private object Dispatch(string response)
	{
		var res = Util.JsonDecode(response) as IDictionary;
		if (res == null)
			return "invalid response";

		var evts = res.Contains("evt") ? res["evt"] as IList : null;
		if (evts != null)
		{
			foreach (var o in evts)
			{
				var evt = o as IDictionary;
				if (evt == null)
					continue;

				string cmd = evt["cmd"].ToString();
				// Reflection finds the public method by name: cmd "login" maps to
				// evtLogin(IDictionary). A command with no such method is skipped.
				MethodInfo method = m_Handler.GetType().GetMethod("evt" + char.ToUpperInvariant(cmd[0]) + cmd.Substring(1), new Type[] { typeof(IDictionary) });
				if (method != null)
					method.Invoke(m_Handler, new object[] { evt.Contains("param") ? evt["param"] as IDictionary : null });
			}
		}

		return res.Contains("err") ? res["err"] : null;
	}
}
