/*
 * Declares an asynchronous GET that yields a string, and a POST of HttpContent to a Uri that
 * yields a bool.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace PrivaDor.DAL
{
    public interface IDataService
    {
        Task<string> GetAsync(Uri uriValue);

        Task<bool> PostAsync(Uri uriValue, HttpContent content);
    }
}
