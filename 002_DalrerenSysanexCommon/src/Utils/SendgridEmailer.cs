/*
 * Sends mail through the SendGrid mail-send endpoint. SendgridEmailerBuilder collects recipients,
 * sender, reply-to, subject, body and API key through chained setters. Build turns these into the
 * request JSON as a string and checks the required parts as it goes. The resulting SendgridEmailer
 * holds only that JSON and the key. SendMail posts the JSON with a bearer token, using the
 * HttpClient obtained from Manager.Instance, and returns the raw HTTP response. Setter calls made
 * after Build do not reach an emailer that is already built.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Utils
{
    public class SendgridEmailer(string json, string apikey) {
        public string Json { get; } = json;
        public string ApiKey { get; } = apikey;
        /// <summary>
        /// Exceptions from the service lookup or the POST propagate to the caller. A non-success
        /// status code does not throw here, so callers must check the returned response.
        /// </summary>
        public async Task<HttpResponseMessage> SendMail() {
            try {
                var url = new Uri("https://api.sendgrid.com/v3/mail/send");
                // The headers below are set on the client the manager returns, so they stay on it
                // after this call. Accept is added only when not already present.
                var client = Manager.Instance.GetService<HttpClient>() ?? throw new ArgumentNullException("HttpClient not found in service manager");
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ApiKey);
                var accept = new MediaTypeWithQualityHeaderValue("application/json");
                if (!client.DefaultRequestHeaders.Accept.Contains(accept))
                    client.DefaultRequestHeaders.Accept.Add(accept);
                var content = new StringContent(Json, Encoding.UTF8, "application/json");                
                return await client.PostAsync(url, content);
            } catch (Exception) {
                throw;
            }
        }
    }
    public class SendgridEmailerBuilder
    {
        /// <summary>
        /// Each recipient is stored as (email, name). A missing name is kept as an empty string, so
        /// the JSON always carries a name field.
        /// </summary>
        private readonly List<Tuple<string,string>> tos = [];
        private readonly List<Tuple<string,string>> bccs = [];
        private readonly List<Tuple<string,string>> ccs = [];
        private Tuple<string,string> from;
        private Tuple<string,string> replyTo;
        private Tuple<string,string> content;
        private string subject;
        private string apikey;

        public SendgridEmailerBuilder()
        {
        }

        /// <summary>
        /// JSON-encodes the string and cuts off the surrounding quotes the serializer adds, leaving
        /// only the escaped body ready to sit between quotes; null becomes empty.
        /// </summary>
        private static string Esc(string s) => JsonSerializer.Serialize(s ?? "")[1..^1];

        public SendgridEmailerBuilder AddTo(string email, string name=null)
        {
            tos.Add(new Tuple<string, string>(email, name ?? ""));
            return this;
        }
        public SendgridEmailerBuilder AddCC(string email, string name=null)
        {
            ccs.Add(new Tuple<string, string>(email, name ?? ""));
            return this;
        }
        public SendgridEmailerBuilder AddBCC(string email, string name=null)
        {
            bccs.Add(new Tuple<string, string>(email, name ?? ""));
            return this;
        }
        public SendgridEmailerBuilder SetFrom(string email, string name=null)
        {
            // Later calls replace the earlier sender, and the same holds for reply-to, subject,
            // API key and content. The To, CC and BCC adders accumulate instead.
            from = new Tuple<string, string>(email, name ?? "");
            return this;
        }

        public SendgridEmailerBuilder SetApiKey(string apikey)
        {
            this.apikey = apikey;
            return this;
        }
        public SendgridEmailerBuilder SetReplyTo(string email, string name=null)
        {
            replyTo = new Tuple<string, string>(email, name??"");
            return this;
        }

        public SendgridEmailerBuilder SetSubject(string subject){
            this.subject = subject;
            return this;
        }

        public SendgridEmailerBuilder SetHtmlContent(string html)
        {
            content = new Tuple<string, string>("text/html", html??"");
            return this;
        }
        /// <summary>
        /// HTML and text content share one slot, so whichever of the two setters runs last decides
        /// the body type.
        /// </summary>
        public SendgridEmailerBuilder SetTextContent(string txt)
        {
            content = new Tuple<string, string>("text/plain", txt??"");
            return this;
        }
        public SendgridEmailer Build(){
            // The JSON is written with single quotes and swapped to double quotes near the end.
            // Addresses, names and subject are JSON-escaped, so they contain no raw quotes.
            var json = "{ 'personalizations': [";
            json += "{ 'to' : [";
            if(tos.Count == 0)
                throw new ArgumentException("missing recipients", "to");
            foreach(var email in tos)
            {
                // A comma is added only after a previous entry, which ends with a closing brace.
                // The first entry follows the opening bracket and gets none.
                json += json.EndsWith("}") ? "," : "";
                json = json + $"{{ 'email':'{Esc(email.Item1)}', 'name':'{Esc(email.Item2)}'}}";
            }    
            json += "]";

            // CC and BCC arrays are written only when non-empty, so an absent list leaves no key
            // in the JSON.
            if(ccs.Count > 0)
            {
                json += ", 'cc' : [";
                foreach(var email in ccs)
                {
                    json += json.EndsWith("}") ? "," : "";
                    json = json + $"{{ 'email':'{Esc(email.Item1)}', 'name':'{Esc(email.Item2)}'}}";
                }    
                json += "]";
            }
            if(bccs.Count > 0)
            {
                json += ", 'bcc' : [";
                foreach(var email in bccs)
                {
                    json += json.EndsWith("}") ? "," : "";
                    json = json + $"{{ 'email':'{Esc(email.Item1)}', 'name':'{Esc(email.Item2)}'}}";
                }    
                json += "]";
            }

            // Checks run in build order. A missing To recipient fails first, then a missing
            // subject, then a missing sender, and the API key is checked only after the JSON is
            // complete.
            if(subject == null)
                throw new ArgumentNullException(nameof(subject));
            json = json + $", 'subject':'{Esc(subject)}'}}],";  // close defptype and ptypelist
            // from
            if(from == null)
                throw new ArgumentNullException(nameof(from));
            json = json + $"'from': {{ 'email':'{Esc(from.Item1)}', 'name':'{Esc(from.Item2)}'}},";

            if(replyTo != null)
                json = json + $"'reply_to': {{ 'email':'{Esc(replyTo.Item1)}', 'name':'{Esc(replyTo.Item2)}'}},";
            // content
            json += "'content':[";
            if(content == null)
                content = new Tuple<string, string>("text/plain","");
            json += json.EndsWith("}") ? "," : "";
            // The body goes in as a placeholder and is substituted after the quote swap below, so
            // the global replace of single quotes never touches it.
            json = json + $"{{'type':'{content.Item1}', 'value':'__cnt__'}}";
            json += "]}";

            json = json.Replace("'", "\"");
            // The body's double quotes become single quotes and its line breaks are removed before
            // escaping. For example, <p class="a">Hi</p>, a line break and <p>Bye</p> become <p
            // class='a'>Hi</p><p>Bye</p>.
            var cnt = Esc(content.Item2.Replace("\"", "'").Replace("\n", "").Replace("\r", ""));
            json = json.Replace("__cnt__", cnt);
            if(apikey == null)
                throw new ArgumentNullException(nameof(apikey));
            return new SendgridEmailer(json, apikey);
        }
    }


}
