/*
 * Wraps HttpClient for GET and POST against a given Uri. Each call creates and disposes its own
 * client with a three-minute timeout. GetAsync returns the response body as text. It turns
 * non-success statuses, timeouts and transport failures into a bare WebException, so callers see
 * one exception type for network trouble. PostAsync reports only success as a bool and logs the
 * body of 400 and successful responses to the console. It also logs every exception and swallows
 * it.
 */
using PrivaDor.Utilities;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace PrivaDor.DAL
{
    public class DataService : IDataService
    {
        public async Task<string> GetAsync(Uri uriValue)
        {
            // A null Uri is rejected before the try block, so it surfaces as ArgumentNullException
            // and is not turned into WebException.
            if (uriValue == null)
            {
                throw new ArgumentNullException(nameof(uriValue));
            }

            using (HttpClient http = new HttpClient())
            {
                if (http != null)
                {
                    try
                    {
                        http.Timeout = TimeSpan.FromMinutes(3);
                        var response = await http.GetAsync(uriValue);

                        // Any non-2xx status, for example 404 or 500, becomes a WebException that
                        // carries no message or status code.
                        if (!response.IsSuccessStatusCode)
                            throw new WebException();

                        return await response.Content.ReadAsStringAsync();
                    }
                    catch (TaskCanceledException)
                    {
                        // HttpClient reports the three-minute timeout by cancelling the task, so a
                        // timeout also ends up as WebException.
                        throw new WebException();
                    }
                    catch (JsonReaderException)
                    {
                        throw new WebException();
                    }
                    catch (HttpRequestException)
                    {
                        throw new WebException();
                    }
                    catch (Exception ex)
                    {
                        // Exceptions not matched above reach the caller as they are, without being
                        // mapped.
                        throw (ex);
                    }
                }
                else
                    throw new WebException();
            }
        }

        public async Task<bool> PostAsync(Uri uriValue, HttpContent content)
        {
            if (uriValue == null)
            {
                throw new ArgumentNullException(nameof(uriValue));
            }
            using (HttpClient http = new HttpClient())
            {
                if (http != null)
                {   
                    http.Timeout = TimeSpan.FromMinutes(3);
                    string postResponse = string.Empty;
                    try
                    {
                        HttpRequestMessage httpRequestMessage = new HttpRequestMessage
                        {
                            RequestUri = uriValue,
                            Content = content,
                            Method = HttpMethod.Post
                        };

                        // The Accept header goes into this client's defaults; because the client
                        // is new for each call, it is added once per request.
                        http.DefaultRequestHeaders.Add("Accept", "application/json"); //ACCEPT header

                        var response = await http.SendAsync(httpRequestMessage);
                       
                        if (!response.IsSuccessStatusCode)
                        {
                            // Only a 400 response has its body read and logged; other failing
                            // statuses return false without reading content.
                            if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                            {
                                postResponse = await response.Content.ReadAsStringAsync();
                                Console.WriteLine("dataservice response:" + postResponse);
                                Console.WriteLine("dataservice response code:" + response.StatusCode.ToString());
                            }
                        }
                        else
                        {
                            if (response.Content != null)
                            {
                                postResponse = response.Content.ReadAsStringAsync().Result;
                                Console.WriteLine("dataservice response1:" + postResponse);
                            }
                        }
                        // The caller learns only whether the status was 2xx; the body read above
                        // is used for console output alone.
                        return response.IsSuccessStatusCode;
                    }
                    catch (Exception ex)
                    {
                        // Every exception, timeouts included, is logged and becomes false, unlike
                        // GetAsync, which throws.
                        Utility.LogErrorDetails(ex);
                        Console.WriteLine("dataservice catch:" + ex.Message);
                        return false;
                    }
                }
                else
                    return false;
            }
        }

    }
}
