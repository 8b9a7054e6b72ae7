// Stand-in for Unity's WWW/WWWForm (real HTTP via HttpClient to this machine only, URLs passed through EngineLoop.UrlRewrite) and the Android Java bridge (routed to registered plain objects).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(kv => WWW.EscapeURL(kv.Key) + "=" + WWW.EscapeURL(kv.Value))));
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool m_done;
        byte[] m_bytes = new byte[0];
        string m_error, m_text;
        Texture2D m_texture;
        public string url { get; }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            // Only a URL that the rewrite leaves on this machine is fetched; any other host fails
            // at once with this error and isDone already true, where Unity would try the network.
            var target = DeviceNetwork.Reach(url);
            if (target == null) { m_error = "Cannot connect to destination host"; m_done = true; return; }
            Task.Run(() => Fetch(target, postData, headers));
        }
        async Task Fetch(string target, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", headers != null && headers.TryGetValue("Content-Type", out var ct) ? ct : "application/x-www-form-urlencoded");
                }
                if (headers != null) foreach (var h in headers) if (h.Key != "Content-Type") req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var resp = await s_http.SendAsync(req);
                m_bytes = await resp.Content.ReadAsByteArrayAsync();
                foreach (var h in resp.Headers.Concat(resp.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { m_error = e is TaskCanceledException ? "Request timeout" : (e.InnerException ?? e).Message; }
            m_done = true;
        }

        public bool isDone => m_done;
        public override bool keepWaiting => !m_done;
        /// <summary>
        /// Progress stays at 0 until the request ends, with no values between, unlike Unity's.
        /// </summary>
        public float progress => m_done ? 1f : 0f;
        public string error => m_done ? m_error : null;
        public byte[] bytes => m_done ? m_bytes : new byte[0];
        public string text => m_done ? m_text ??= Encoding.UTF8.GetString(m_bytes) : "";
        /// <summary>
        /// The texture is always a blank 2x2 one named after the URL, never decoded from the
        /// downloaded bytes as in Unity.
        /// </summary>
        public Texture2D texture => m_texture ??= new Texture2D(2, 2) { name = url };
        /// <summary>
        /// Does nothing: the request goes on, where Unity's Dispose aborts it.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s ?? "");
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly object m_own;
        internal readonly string m_className;
        internal object m_impl => m_own ?? AndroidNative.Get(m_className);
        /// <summary>
        /// The arguments are ignored and no object is built; calls go to the object registered
        /// under the class name, unlike Unity, which constructs the Java object.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { m_className = className; }
        internal AndroidJavaObject(object impl) { m_own = impl; m_className = impl?.GetType().Name; }
        public void CallStatic(string methodName, params object[] args) => AndroidNative.Invoke(m_impl, methodName, args, typeof(void));
        /// <summary>
        /// A method not found, or no registered object, gives the result type's default instead of
        /// the exception Unity throws.
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args) => (T)AndroidNative.Invoke(m_impl, methodName, args, typeof(T));
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.StandIn
{
    /// The device's network: only this machine is reachable. A URL or a bare address goes through EngineLoop.UrlRewrite
    /// (the start sets it from Resources/StandIn/hosts.txt); what still names another machine gives null.
    public static class DeviceNetwork
    {
        public static string Reach(string urlOrAddress)
        {
            string t = (EngineLoop.UrlRewrite ?? (u => u))(urlOrAddress ?? "");
            string host = Uri.TryCreate(t, UriKind.Absolute, out var uri) && uri.Host.Length > 0 ? uri.Host : t;
            return host == "localhost" || (IPAddress.TryParse(host.Trim('[', ']'), out var ip) && IPAddress.IsLoopback(ip)) ? t : null;
        }
    }

    /// Plain stand-ins for native Android plug-ins: AndroidJavaClass/Object calls go by member name to the registered object.
    public static class AndroidNative
    {
        static readonly Dictionary<string, object> s_impls = new Dictionary<string, object>();
        public static void Register(string javaClassName, object impl) { lock (s_impls) s_impls[javaClassName] = impl; }
        internal static object Get(string javaClassName) { lock (s_impls) return s_impls.TryGetValue(javaClassName, out var o) ? o : null; }
        /// The native side's UnitySendMessage: delivered on the next frame (thread-safe).
        public static void UnitySendMessage(string objectName, string method, string arg)
            => EngineLoop.Post(() => { var go = GameObject.Find(objectName); if (go != null) go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver); else Debug.LogWarning("UnitySendMessage: no object " + objectName); });

        static object Default(Type t) => t == typeof(void) || !t.IsValueType ? null : Activator.CreateInstance(t);
        static object Result(object r, Type t)
        {
            if (t == typeof(void)) return null;
            if (r == null) return Default(t);
            if (t.IsInstanceOfType(r)) return r;
            if (typeof(AndroidJavaObject).IsAssignableFrom(t)) return new AndroidJavaObject(r);
            return Convert.ChangeType(r, t);
        }
        internal static object Invoke(object impl, string name, object[] args, Type ret)
        {
            if (impl == null) return Default(ret);
            args ??= new object[0];
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            var m = impl.GetType().GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
            if (m == null) return Default(ret);
            var ps = m.GetParameters();
            var conv = args.Select((a, i) => a == null || ps[i].ParameterType.IsInstanceOfType(a) ? a : a is AndroidJavaObject ajo ? ajo.m_impl : Convert.ChangeType(a, ps[i].ParameterType)).ToArray();
            try { return Result(m.Invoke(m.IsStatic ? null : impl, conv), ret); }
            catch (TargetInvocationException e) when (e.InnerException != null) { throw e.InnerException; }
        }
    }
}
