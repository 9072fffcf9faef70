/*
 * Fetches menu and version data and posts a token through the injected IDataService. Every failure
 * becomes a logged result instead of an exception. Each method writes progress lines through
 * Utility.SaveTextAsync, stamped with the local time to the millisecond, then calls the service.
 * On error it logs the exception and returns null, or just completes. Callers therefore check for
 * null rather than catching.
 */
using PrivaDor.CommonHelper;
using PrivaDor.DAL;
using PrivaDor.Manager.Interfaces;
using PrivaDor.Utilities;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace PrivaDor.Manager
{
    public class GetMenuManager: IGetMenuManager
    {
        private readonly IDataService _dataService;

        public GetMenuManager(IDataService dataService)
        {
            _dataService = dataService;
        }


        public async Task<string> GetVersionFromService(string url)
        {          
            string content = string.Empty;

            try
            {
                // new Uri throws for a malformed url; that exception, like the WebException from
                // GetAsync, lands in the catch and yields null.
                content = await _dataService.GetAsync(new Uri(url));

                // Any non-null content is returned, including an empty string; only null maps to
                // null.
                if (content != null || !string.IsNullOrEmpty(content))
                {
                    return content;
                }
                return null;
            }
            catch (Exception e)
            {
                Utility.SaveTextAsync("--GetMenuManager GetDataFromService() Error occured--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
                Utility.LogErrorDetails(e);

                return null;
            }

        }

        public async Task<string> GetDataFromService()
        {
            string content = string.Empty;

            try
            {
                Utility.SaveTextAsync("--GetMenuManager GetDataFromService()--" + Constants.ServiceBaseUrl + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
                // Fetches Constants.ServiceBaseUrl as it is; the raw body is then written to the
                // log in full before being returned.
                content = await _dataService.GetAsync(new Uri(Constants.ServiceBaseUrl));
                Utility.SaveTextAsync("--GetMenuManager content for "+ Constants.ServiceBaseUrl + "--" + content + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
                return content;
            }
            catch (Exception e)
            {
                Utility.SaveTextAsync("--GetMenuManager GetDataFromService() Error occured--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
                Utility.LogErrorDetails(e);

                return null;
            }
           
        }

        public async Task SendTokenDataToService(string token)
        {
            try
            {
                Utility.SaveTextAsync("--GetMenuManager SendTokenDataToService() token--" + Constants.AuthTokenPostUrl + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
                // Utility.GetAuthtokenPostRequest builds the request object from the token, which
                // is serialized and sent as UTF-8 JSON.
                var content = JsonConvert.SerializeObject(Utility.GetAuthtokenPostRequest(token));
                Console.WriteLine("content json length:" + content.Length);
                Utility.SaveTextAsync("--GetMenuManager SendTokenDataToService() token--" + "--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
                // PostAsync returns false rather than throwing when the post fails, so a rejected
                // post is only logged here.
                var fireBaseResponsecontent = await _dataService.PostAsync(new Uri(Constants.AuthTokenPostUrl), new StringContent(content, Encoding.UTF8, "application/json"));
                Utility.SaveTextAsync("--GetMenuManager SendTokenDataToService() token--" + fireBaseResponsecontent.ToString() +"--"+ Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());

                Console.WriteLine("content response:" + fireBaseResponsecontent.ToString());
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so the returned Task completes normally
                // and callers cannot tell failure from success.
                Utility.SaveTextAsync("--GetMenuManager SendTokenDataToService() Error occured--" + Utility.ConvertToLocaleDateTimeWithMilliseconds(DateTime.Now).ToString());
                Utility.LogErrorDetails(e);
            }

        }

    }
}
