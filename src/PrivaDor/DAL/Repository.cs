/*
 * Keeps App.LoggedInUser in step with the user row stored through App.DAUtil.
 */
using PrivaDor.Models;
using PrivaDor.Utilities;
using System.Collections.Generic;
using System.Net.Http;

namespace PrivaDor.DAL
{
    public class Repository
    {
        public void StoreUserDetails(UserData user)
        {           
            App.LoggedInUser = user;
            App.DAUtil.SaveUserDetails(user);
        }

        public UserData FetchUserDetails()
        {
            UserData data =null;
            List<UserData> users = App.DAUtil.RetrieveUserDetails();

            if (users != null && users.Count > 0)
            {
                // Only the first stored row is used; the save path updates that row instead of
                // inserting another.
                data = users[0];
                App.IsAuth = true;
                App.LoggedInUser = data;
            }
            // With no stored user, LoggedInUser becomes null and App.IsAuth keeps its previous
            // value.
            App.LoggedInUser = data;
            return data;
        }

        public void ClearUserDetails()
        {
            App.DAUtil.DeleteUserDetails();
        }
    }
}
