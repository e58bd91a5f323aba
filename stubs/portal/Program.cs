// Stand-in for the office portal web server that talsaVia.exe talks to, which can't be had here.
// It serves, on http://127.0.0.1:<port>/ (port from the command line):
//   /                             login page; its form posts uid and password to /login
//   /login (POST)                 checks users.txt, sets JSESSIONID and DESKTOP_JSESSIONID, redirects to /ui-desktop/
//   /ui-desktop/                  the desktop page of the logged-in user
//   /ui-desktop/getLoginUserInfo  the session's user as JSON {"data":{...},"status":1}, {"status":0} when unknown
//   /login/logout (POST)          ends the session of the JSESSIONID cookie when it is the posted JSESSIONID
//   /files/<name>                 files from the files folder (GET and HEAD), content type by extension
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace PortalStub
{
    public class Program
    {
        private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly Dictionary<string, string[]> Sessions = new Dictionary<string, string[]>();

        public static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("Portal stand-in on http://127.0.0.1:" + args[0] + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
                try
                {
                    Handle(context.Request, context.Response);
                    context.Response.Close();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    context.Response.Abort();
                }
            }
        }

        private static void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;
            string[] user = SessionUser(request);
            if (path == "/login" && request.HttpMethod == "POST")
            {
                var form = ReadForm(request);
                user = FindUser(form["uid"], form["password"]);
                if (user == null)
                {
                    WriteText(response, "text/html; charset=utf-8", LoginPage("用户名或密码错误"));
                    return;
                }
                string session = Guid.NewGuid().ToString("N");
                lock (Sessions) Sessions[session] = user;
                response.Headers.Add("Set-Cookie", "JSESSIONID=" + session + "; Path=/");
                response.Headers.Add("Set-Cookie", "DESKTOP_JSESSIONID=" + session + "; Path=/");
                response.Redirect("/ui-desktop/");
            }
            else if (path == "/login/logout" && request.HttpMethod == "POST")
            {
                Cookie cookie = request.Cookies["JSESSIONID"];
                if (cookie != null && cookie.Value == ReadForm(request)["JSESSIONID"])
                {
                    lock (Sessions) Sessions.Remove(cookie.Value);
                }
                WriteText(response, "text/plain; charset=utf-8", "ok");
            }
            else if (path == "/ui-desktop/getLoginUserInfo")
            {
                WriteText(response, "application/json; charset=utf-8", user == null ? "{\"status\":0}"
                    : "{\"data\":{\"unitName\":" + Json(user[2]) + ",\"organName\":" + Json(user[3]) + ",\"realName\":" + Json(user[4])
                    + ",\"userId\":" + Json(user[0]) + "},\"status\":1}");
            }
            else if (path == "/ui-desktop/" && user != null)
            {
                WriteText(response, "text/html; charset=utf-8", "<html><body><h1>" + HttpUtility.HtmlEncode(user[4]) + "的桌面</h1>"
                    + "<p><a href=\"/files/notice.txt\">通知</a> <a href=\"/files/setup.zip\">安装包</a></p></body></html>");
            }
            else if (path.StartsWith("/files/"))
            {
                string file = Path.Combine(BaseDir, "files", Path.GetFileName(path));
                if (!File.Exists(file))
                {
                    response.StatusCode = 404;
                    return;
                }
                byte[] content = File.ReadAllBytes(file);
                response.ContentType = MimeMapping.GetMimeMapping(file);
                response.ContentLength64 = content.Length;
                if (request.HttpMethod != "HEAD")
                {
                    response.OutputStream.Write(content, 0, content.Length);
                }
            }
            else
            {
                WriteText(response, "text/html; charset=utf-8", LoginPage(""));
            }
        }

        private static string[] SessionUser(HttpListenerRequest request)
        {
            Cookie cookie = request.Cookies["JSESSIONID"];
            string[] user = null;
            if (cookie != null)
            {
                lock (Sessions) Sessions.TryGetValue(cookie.Value, out user);
            }
            return user;
        }

        private static string[] FindUser(string uid, string password)
        {
            foreach (string line in File.ReadAllLines(Path.Combine(BaseDir, "users.txt")))
            {
                string[] user = line.Split('\t');
                if (!line.StartsWith("#") && user.Length == 5 && user[0] == uid && user[1] == password)
                {
                    return user;
                }
            }
            return null;
        }

        private static System.Collections.Specialized.NameValueCollection ReadForm(HttpListenerRequest request)
        {
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
        }

        private static string LoginPage(string message)
        {
            return "<html><body><form method=\"post\" action=\"/login\"><p>" + message + "</p>"
                + "<p>帐号 <input name=\"uid\"/></p><p>密码 <input name=\"password\" type=\"password\"/></p>"
                + "<p><input type=\"submit\" value=\"登录\"/></p></form></body></html>";
        }

        private static string Json(string value)
        {
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        private static void WriteText(HttpListenerResponse response, string contentType, string text)
        {
            byte[] content = Encoding.UTF8.GetBytes(text);
            response.ContentType = contentType;
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
        }
    }
}
