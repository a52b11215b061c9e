/*
 * Declares helper services for looking up strings, logging at error, fatal, information and
 * warning levels, and reading and writing configuration values. Each group has overloads that add
 * detail: an assembly for string lookup, extra details and a screenshot for exception logs, and a
 * user or machine scope and an application scope for configuration. The shorter overloads do not
 * pass a scope, so the scope they use is left to the implementation.
 */
using System;
using System.Drawing;
using System.Reflection;

namespace DevExpressContrib.Core.Interface {
    public interface IServicesHelper {
        string GetString(string localizerString);
        string GetString(string localizerString, Assembly callingAssembly);

        void LogError(string message);

        void LogException(string message, Exception exception);
        void LogException(string message, Exception exception, string details);
        /// <summary>
        /// The most detailed overload, adding an Image that goes with the logged exception.
        /// </summary>
        void LogException(string message, Exception exception, string details, Image screenshot);
        void LogFatal(string message);
        void LogInformation(string message);
        void LogWarning(string message);
        string ReadConfigString(string key);
        string ReadConfigString(string key, UserMachine userMachine);
        /// <summary>
        /// Takes both scope enums, for example LocalMachine with AllApplications.
        /// </summary>
        string ReadConfigString(string key, UserMachine userMachine, AppCommon appCommon);
        void WriteConfigString(string key, string value);
        void WriteConfigString(string key, string value, UserMachine userMachine);
        void WriteConfigString(string key, string value, UserMachine userMachine, AppCommon appCommon);
    }
}
