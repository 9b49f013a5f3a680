using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace controlLib.Example
{
    /// <summary>
    /// Does ASP.NET's part for the example page without a web server: it runs in the page folder's
    /// application, where its assembly lies in bin/ beside controlLib.dll.
    /// </summary>
    public class PageHost : MarshalByRefObject
    {
        public static PageHost Create(string pageFolder)
        {
            return (PageHost)ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", Path.GetFullPath(pageFolder));
        }

        /// <summary>
        /// Runs one request for the page and gives what it renders; a form body, when given, is
        /// posted.
        /// </summary>
        public string Request(string page, string form)
        {
            StringWriter output = new StringWriter();
            HttpRuntime.ProcessRequest(new FormRequest(page, form, output));
            return output.ToString();
        }

        /// <summary>
        /// Posts the fields back as a browser does: with the page's hidden fields from a first
        /// request, and the submit button. Each MaskedTextBox is named by its ID.
        /// </summary>
        public string Post(string page, IDictionary<string, string> fields, string button)
        {
            StringBuilder form = new StringBuilder(button + "=" + button);
            foreach (Match hidden in Regex.Matches(Request(page, null), "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form.Append("&" + hidden.Groups[1].Value + "=" + HttpUtility.UrlEncode(HttpUtility.HtmlDecode(hidden.Groups[2].Value)));
            foreach (KeyValuePair<string, string> field in fields)
                form.Append("&" + HttpUtility.UrlEncode(field.Key + "$emailTextBox") + "=" + HttpUtility.UrlEncode(field.Value));
            return Request(page, form.ToString());
        }

        private class FormRequest : SimpleWorkerRequest
        {
            private readonly byte[] body;

            public FormRequest(string page, string form, TextWriter output) : base(page, string.Empty, output)
            {
                body = form == null ? null : Encoding.UTF8.GetBytes(form);
            }

            public override string GetHttpVerbName() { return body == null ? "GET" : "POST"; }
            public override byte[] GetPreloadedEntityBody() { return body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return body != null; }

            public override string GetKnownRequestHeader(int index)
            {
                if (body != null && index == HeaderContentType) return "application/x-www-form-urlencoded";
                if (body != null && index == HeaderContentLength) return body.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }
        }

        /// <summary>
        /// With no arguments prints the rendered page; with ID=VALUE arguments posts them and prints
        /// the page with the validators' messages.
        /// </summary>
        public static void Main(string[] args)
        {
            PageHost host = Create(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            if (args.Length == 0)
            {
                Console.WriteLine(host.Request("Default.aspx", null));
                return;
            }
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string arg in args)
            {
                int equals = arg.IndexOf('=');
                fields[arg.Substring(0, equals)] = arg.Substring(equals + 1);
            }
            Console.WriteLine(host.Post("Default.aspx", fields, "Submit"));
        }
    }
}
