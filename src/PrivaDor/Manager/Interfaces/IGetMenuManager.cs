/*
 * Declares three asynchronous calls: two yield strings (one of them takes a URL), and one sends a
 * token.
 */
using System.Threading.Tasks;

namespace PrivaDor.Manager.Interfaces
{
    public interface IGetMenuManager
    {
        Task<string> GetVersionFromService(string url);

        Task<string> GetDataFromService();

        Task SendTokenDataToService(string token);
    }
}
