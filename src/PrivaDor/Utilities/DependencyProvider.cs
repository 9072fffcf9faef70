/*
 * Lazily creates one shared provider and, on first request, a GetMenuManager backed by a new
 * DataService; the setter lets callers put another IGetMenuManager in its place.
 */
using PrivaDor.Manager;
using PrivaDor.Manager.Interfaces;

namespace PrivaDor.Utilities
{
    public class DependencyProvider
    {
        private static DependencyProvider instance;

        private IGetMenuManager getMenuManager;

        public static DependencyProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DependencyProvider();
                }
                return instance;
            }
        }


        public IGetMenuManager GetMenuManager
        {
            get
            {
                if (getMenuManager == null)
                    getMenuManager = new GetMenuManager(new DAL.DataService());
                return getMenuManager;
            }
            // Assigning null makes the next read build a fresh GetMenuManager.
            set { getMenuManager = value; }
        }
    }
}
