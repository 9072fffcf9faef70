/*
 * Local SQLite store for single-record tables. The constructor gets a connection from the
 * platform's IDbHelper through DependencyService and creates the tables. Each Save method copies
 * the Id of the first existing row and updates it, or inserts when the table is empty. Retrieve
 * and Get methods return all rows, and the Delete methods remove only the first one. Callers such
 * as Repository reach it through App.DAUtil.
 */
using PrivaDor.DAL.Tables;
using PrivaDor.Models;
using SQLite;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PrivaDor.DAL.SQLlite
{
    public class DataAccess
    {
        SQLiteConnection dbConn;

        public DataAccess()
        {
            // An IDbHelper must be registered with DependencyService on the platform before this
            // class is constructed.
            dbConn = DependencyService.Get<IDbHelper>().GetConnection();

            // sqlite-net's CreateTable keeps an existing table and its rows, so running this on
            // every construction does not wipe stored data.
            dbConn.CreateTable<MenuList>();
            dbConn.CreateTable<UserData>();
            dbConn.CreateTable<AuthTokenPostRequest>();
            dbConn.CreateTable<NotificationPermission>();
        }
       
        public int SaveMenu(MenuList menus)
        {
            var menuLst = GetAllMenus();

            if (menuLst != null && menuLst.Count > 0)
            {
                // Taking the existing Id makes Update overwrite that row instead of adding a
                // second menu record; Update and Insert both return the number of rows affected.
                menus.Id = menuLst[0].Id;
                return dbConn.Update(menus);
            }
            return dbConn.Insert(menus);
        }

        public List<MenuList> GetAllMenus()
        {
            return dbConn.Query<MenuList>("Select * From [MenuList]");
        }

        public List<UserData> RetrieveUserDetails()
        {
            return dbConn.Query<UserData>("Select * From [UserData]");
        }

        public List<AuthTokenPostRequest> RetrieveFireBaseDetails()
        {
            return dbConn.Query<AuthTokenPostRequest>("Select * From [AuthTokenPostRequest]");
        }
         
        public void SaveUserDetails(UserData user)
        {
            var usr = RetrieveUserDetails();

            if (usr != null && usr.Count > 0)
            {               
                user.Id = usr[0].Id;
                dbConn.Update(user);
            }
            else
            {              
                dbConn.Insert(user);
            }                    
        }

        public void SaveFireBaseDetails(AuthTokenPostRequest fireBaseDetail)
        {
            var usr = RetrieveFireBaseDetails();

            if (usr != null && usr.Count > 0)
            {               
                fireBaseDetail.Id = usr[0].Id;
                dbConn.Update(fireBaseDetail);
            }
            else
            {               
                dbConn.Insert(fireBaseDetail);
            }            
        }

        public void DeleteUserDetails()
        {
            var usr = RetrieveUserDetails();

            if (usr != null && usr.Count > 0)
            {
                // Only the first row is deleted, which clears the table completely only while it
                // holds a single row.
                dbConn.Delete(usr[0]);
            }
        }

        public void DeleteFireBaseDetails()
        {
            var usr = RetrieveFireBaseDetails();

            if (usr != null && usr.Count > 0)
            {
                dbConn.Delete(usr[0]);
            }
        }

        public void SaveNotificationPermission(NotificationPermission isAllowed)
        {
            var notify = GetNotificationPermission();

            if (notify != null && notify.Count > 0)
            {
                isAllowed.Id = notify[0].Id;
                dbConn.Update(isAllowed);
            }
            else
            {
                dbConn.Insert(isAllowed);
            }
        }

        public List<NotificationPermission> GetNotificationPermission()
        {
            return dbConn.Query<NotificationPermission>("Select * From [NotificationPermission]");
        }
    }
}
