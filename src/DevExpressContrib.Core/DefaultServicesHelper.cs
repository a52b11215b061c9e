/*
 * The default IServicesHelper, which ExceptionHandlerBase uses whenever no ServicesHelper is set.
 * Strings come from the Properties.Resources of the assembly that asks, and every log call ends in
 * System.Diagnostics.Trace. Config strings are registry values under Software\DevExpressContrib\,
 * either in a key per application or in the shared AllApplications key. The shorter overloads fill
 * in the calling assembly, the current user and this application, then pass on to the fullest
 * overload.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using DevExpressContrib.Core.Interface;
using Microsoft.Win32;

namespace DevExpressContrib.Core {
    /// <summary>
    /// Reads strings from the calling assembly's resources, logs through Trace and keeps settings
    /// in the registry.
    /// </summary>
    public class DefaultServicesHelper : IServicesHelper {
        private const String registryRoot = @"Software\DevExpressContrib\";
        private const String allApplicationsKey = "AllApplications";

        /// <summary>
        /// Not inlined, so the calling assembly is the one whose code asked for the string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String GetString(String localizerString) {
            return GetString(localizerString, Assembly.GetCallingAssembly());
        }

        public String GetString(String localizerString, Assembly callingAssembly) {
            // For example, an assembly named DevExpressContrib.Core.Ux is read as
            // DevExpressContrib.Core.Ux.Properties.Resources. A new ResourceManager is made on
            // every call. A name absent from the resources gives null, and a missing resource set
            // makes ResourceManager throw MissingManifestResourceException.
            ResourceManager resourceManager = new ResourceManager(callingAssembly.GetName().Name + ".Properties.Resources", callingAssembly);
            return resourceManager.GetString(localizerString);
        }

        public void LogError(String message) {
            Trace.TraceError(message);
        }

        public void LogException(String message, Exception exception) {
            LogException(message, exception, String.Empty);
        }

        public void LogException(String message, Exception exception, String details) {
            // The output is the message, the exception's ToString and the details, separated by
            // newlines. With empty details the entry ends in a bare newline.
            Trace.TraceError("{0}{1}{2}{1}{3}", message, Environment.NewLine, exception, details);
        }

        /// <summary>
        /// Trace takes no image, so the screenshot is only described by its size.
        /// </summary>
        public void LogException(String message, Exception exception, String details, Image screenshot) {
            // The screenshot must not be null: its Width is read before anything is logged.
            LogException(message, exception, String.Format("{0}{1}Screenshot: {2}x{3}", details, Environment.NewLine, screenshot.Width, screenshot.Height));
        }

        public void LogFatal(String message) {
            Trace.TraceError("Fatal: " + message);
        }

        public void LogInformation(String message) {
            Trace.TraceInformation(message);
        }

        public void LogWarning(String message) {
            Trace.TraceWarning(message);
        }

        public String ReadConfigString(String key) {
            return ReadConfigString(key, UserMachine.CurrentUser);
        }

        public String ReadConfigString(String key, UserMachine userMachine) {
            return ReadConfigString(key, userMachine, AppCommon.ThisApplication);
        }

        /// <summary>
        /// A key never written reads as an empty string.
        /// </summary>
        public String ReadConfigString(String key, UserMachine userMachine, AppCommon appCommon) {
            // OpenSubKey gives null for a key that was never created, and that case reads as
            // empty, like a missing value. A stored empty string therefore looks the same as a
            // value never written.
            using (RegistryKey registryKey = GetBaseKey(userMachine).OpenSubKey(GetKeyName(appCommon))) {
                Object value = registryKey == null ? null : registryKey.GetValue(key);
                return value == null ? String.Empty : value.ToString();
            }
        }

        public void WriteConfigString(String key, String value) {
            WriteConfigString(key, value, UserMachine.CurrentUser);
        }

        public void WriteConfigString(String key, String value, UserMachine userMachine) {
            WriteConfigString(key, value, userMachine, AppCommon.ThisApplication);
        }

        public void WriteConfigString(String key, String value, UserMachine userMachine, AppCommon appCommon) {
            // CreateSubKey opens the key, or creates it, with write access. A null value is stored
            // as an empty string, which reads back as if unset.
            using (RegistryKey registryKey = GetBaseKey(userMachine).CreateSubKey(GetKeyName(appCommon))) {
                registryKey.SetValue(key, value ?? String.Empty);
            }
        }

        private static RegistryKey GetBaseKey(UserMachine userMachine) {
            // Any value other than LocalMachine selects CurrentUser. Writing under
            // HKEY_LOCAL_MACHINE normally needs administrator rights, and without them the
            // registry write throws.
            return userMachine == UserMachine.LocalMachine ? Registry.LocalMachine : Registry.CurrentUser;
        }

        private static String GetKeyName(AppCommon appCommon) {
            if (appCommon == AppCommon.AllApplications) {
                return registryRoot + allApplicationsKey;
            }
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            // For example, an entry assembly named MyApp gives Software\DevExpressContrib\MyApp.
            // GetEntryAssembly is null when the process was started from unmanaged code, and then
            // the AppDomain's friendly name is used.
            return registryRoot + (entryAssembly != null ? entryAssembly.GetName().Name : AppDomain.CurrentDomain.FriendlyName);
        }
    }
}
