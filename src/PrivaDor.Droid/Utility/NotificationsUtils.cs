/*
 * Checks whether the user allows this app to post notifications. It looks up
 * AppOpsManager.checkOpNoThrow and the OP_POST_NOTIFICATION constant by name through Java
 * reflection, then calls the method with that operation, the app's uid and its package name. Only
 * a result of 0 counts as disabled-free, that is, enabled. Any failure in the lookup or call is
 * swallowed, and notifications are then reported as enabled.
 */
using System;
namespace PrivaDor.Droid.Utility
{
    using Android.App;
    using Android.Content;
    using Java.Lang;
    using Java.Lang.Reflect;
    using Class = Java.Lang.Class;

    public class NotificationsUtils
    {
        private const string CHECK_OP_NO_THROW = "checkOpNoThrow";
        private const string OP_POST_NOTIFICATION = "OP_POST_NOTIFICATION";

        public static bool IsNotificationEnabled(Context context)
        {
            AppOpsManager mAppOps = (AppOpsManager)context.GetSystemService(Context.AppOpsService);
            var appInfo = context.ApplicationInfo;
            var pkg = context.ApplicationContext.PackageName;
            var uid = appInfo.Uid;

            try
            {
                Class appOpsClass = Class.ForName("android.app.AppOpsManager");
                Method checkOpNoThrowMethod = appOpsClass.GetMethod(
                        CHECK_OP_NO_THROW,
                        Integer.Type,
                        Integer.Type,
                        Class.FromType(typeof(Java.Lang.String)));

                Field opPostNotificationValue = appOpsClass.GetDeclaredField(OP_POST_NOTIFICATION);

                // The field is static, so the object passed to GetInt is ignored and the
                // constant's value is read.
                int value = opPostNotificationValue.GetInt(Integer.Type);

                // checkOpNoThrow returns a mode; 0 is AppOpsManager.MODE_ALLOWED, so any other
                // mode counts as disabled.
                return (((int)checkOpNoThrowMethod.Invoke(mAppOps, value, uid, pkg)) == 0);
            }
            catch (System.Exception)
            {
            }
            // Reached only after a reflection or invocation failure, so an unknown state is
            // reported as enabled.
            return true;
        }
    }
}
