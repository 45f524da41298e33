/*
 * Routes tagged log calls to Unity's Debug console, filtered per tag and severity. Every public
 * method first asks CanLog, which consults the Settings supplied through the static GetSettings
 * delegate, whether the tag may log at that level and whether the tag label should prefix the
 * text. Unlabelled output goes to the matching Debug call unchanged; labelled output is rebuilt as
 * "tag: message". All public methods are conditional on ENABLE_TAGGED_LOGS, so callers compiled
 * without that symbol drop the calls entirely. The delegate is the only state kept here, and
 * callers must assign it for filtering to apply.
 */
using System;
using Conditional = System.Diagnostics.ConditionalAttribute;

using UnityEngine;
using Object = UnityEngine.Object;

namespace TaggedLogger
{
    public class Output
    {
        /// <summary>
        /// Printed as the label by the overloads that take no tag; it is only display text and is
        /// not the key those overloads filter under.
        /// </summary>
        const string DEFAULT_TAG = "Undefined";

        /// <summary>
        /// Supplies the active Settings on demand; while it is unassigned or returns null, every
        /// call logs with the label shown, so assigning it is the only way to make filtering take
        /// effect.
        /// </summary>
        public static Func<Settings> GetSettings;

        /// <summary>
        /// Re-evaluates the delegate on every read, so a different returned asset takes effect on
        /// the next log call without any caching here.
        /// </summary>
        private static Settings Settings
        {
            get { return GetSettings != null ? GetSettings() : null; }
        }

        #region LogImpl

        /// <summary>
        /// ConditionalAttribute removes the whole call, argument evaluation included, from callers
        /// compiled without ENABLE_TAGGED_LOGS; the method must stay void for the attribute to be
        /// allowed.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void Log(string tag, object message)
        {
            // Filled by CanLog with the tag's label preference; it is true when no rule applies.
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Info, out showLabel))
                return;

            // For example tag "AI" and message "ready" print "AI: ready", with the message
            // inserted through the format string.
            if (showLabel)
                Debug.LogFormat("{0}: {1}", tag, message);
            else
                Debug.Log(message);
        }

        /// <summary>
        /// Untagged counterpart of the overload above; only the filter key and the printed label
        /// differ.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void Log(object message)
        {
            bool showLabel;

            // Untagged calls are filtered under the empty-string key, so a Settings entry with an
            // empty name controls them, while the printed label is DEFAULT_TAG.
            if (!CanLog(string.Empty, Settings.Level.Info, out showLabel))
                return;

            if (showLabel)
                Debug.LogFormat("{0}: {1}", DEFAULT_TAG, message);
            else
                Debug.Log(message);
        }

        /// <summary>
        /// The context object is handed to Unity so the console entry is linked to it; it plays no
        /// part in filtering.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void Log(string tag, UnityEngine.Object context, object message)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Info, out showLabel))
                return;

            if (showLabel)
                Debug.LogFormat(context, "{0}: {1}", tag, message);
            else
                Debug.Log(message, context);
        }

        /// <summary>
        /// Untagged context variant: filtered under the empty key, labelled DEFAULT_TAG, linked to
        /// context in the console.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void Log(UnityEngine.Object context, object message)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Info, out showLabel))
                return;

            if (showLabel)
                Debug.LogFormat(context, "{0}: {1}", DEFAULT_TAG, message);
            else
                Debug.Log(message, context);
        }
        #endregion

        #region LogErrorImpl

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogError(string tag, object message)
        {
            bool showLabel;

            // Error is bit 8; a tag entry passes only if its level includes that bit, e.g.
            // Info|Error = 10 passes, Info alone = 2 does not.
            if (!CanLog(tag, Settings.Level.Error, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat("{0}: {1}", tag, message);
            else
                Debug.LogError(message);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogError(object message)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Error, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat("{0}: {1}", DEFAULT_TAG, message);
            else
                Debug.LogError(message);
        }

        /// <summary>
        /// Unity receives the context on both paths, as the first argument of LogErrorFormat or the
        /// second of LogError.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogError(string tag, UnityEngine.Object context, object message)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Error, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat(context, "{0}: {1}", tag, message);
            else
                Debug.LogError(message, context);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogError(UnityEngine.Object context, object message)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Error, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat(context, "{0}: {1}", DEFAULT_TAG, message);
            else
                Debug.LogError(message, context);
        }
        #endregion

        #region LogErrorFormatImpl

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogErrorFormat(string tag, string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Error, out showLabel))
                return;

            // With the label, the text is formatted first and then inserted as an argument, so
            // braces produced by the arguments are not re-read as placeholders; e.g. format "hp
            // {0}" with 5 and tag "AI" gives "AI: hp 5".
            if (showLabel)
                Debug.LogErrorFormat("{0}: {1}", tag, string.Format(format, args));
            else
                Debug.LogErrorFormat(format, args);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogErrorFormat(string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Error, out showLabel))
                return;

            // Untagged output still carries a label when the empty-key entry allows it, e.g.
            // "Undefined: " followed by the formatted text.
            if (showLabel)
                Debug.LogErrorFormat("{0}: {1}", DEFAULT_TAG, string.Format(format, args));
            else
                Debug.LogErrorFormat(format, args);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogErrorFormat(string tag, UnityEngine.Object context, string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Error, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat(context, "{0}: {1}", tag, string.Format(format, args));
            else
                Debug.LogErrorFormat(context, format, args);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogErrorFormat(UnityEngine.Object context, string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Error, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat(context, "{0}: {1}", DEFAULT_TAG, string.Format(format, args));
            else
                Debug.LogErrorFormat(context, format, args);
        }
        #endregion

        #region LogExceptionImpl

        /// <summary>
        /// Exceptions are checked against the Exception bit (32), which is separate from Error, so
        /// a tag can mute errors yet still report exceptions.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogException(string tag, System.Exception exception)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Exception, out showLabel))
                return;

            // The labelled path logs the exception's text as an ordinary error entry through
            // LogErrorFormat, while the unlabelled path uses Debug.LogException, which reports it
            // as an exception entry.
            if (showLabel)
                Debug.LogErrorFormat("{0}: {1}", tag, exception);
            else
                Debug.LogException(exception);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogException(System.Exception exception)
        {
            bool showLabel;

            // With no tag, the Exception bit is checked against the empty-key entry if one exists;
            // without such an entry the exception passes with the label shown.
            if (!CanLog(string.Empty, Settings.Level.Exception, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat("{0}: {1}", DEFAULT_TAG, exception);
            else
                Debug.LogException(exception);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogException(string tag, UnityEngine.Object context, System.Exception exception)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Exception, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat(context, "{0}: {1}", tag, exception);
            else
                Debug.LogException(exception, context);
        }

        /// <summary>
        /// The unlabelled path passes context to Debug.LogException so the exception entry is
        /// linked to that object.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogException(UnityEngine.Object context, System.Exception exception)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Exception, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat(context, "{0}: {1}", DEFAULT_TAG, exception);
            else
                Debug.LogException(exception, context);
        }
        #endregion

        #region LogExceptionWithMessageImpl

        /// <summary>
        /// Message overloads always go through LogErrorFormat, placing the message first and the
        /// exception text on the next line, with the label in front when shown.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogException(string tag, System.Exception exception, string message)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Exception, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat("{0}: {1}\n{2}", tag, message, exception);
            else
                Debug.LogErrorFormat("{0}\n{1}", message, exception);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogException(System.Exception exception, string message)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Exception, out showLabel))
                return;

            // E.g. message "save failed" prints "Undefined: save failed", then the exception text
            // on the next line.
            if (showLabel)
                Debug.LogErrorFormat("{0}: {1}\n{2}", DEFAULT_TAG, message, exception);
            else
                Debug.LogErrorFormat("{0}\n{1}", message, exception);
        }

        /// <summary>
        /// Context variant of the message overload; the layout is unchanged, only the console link
        /// is added.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogException(string tag, UnityEngine.Object context, System.Exception exception, string message)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Exception, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat(context, "{0}: {1}\n{2}", tag, message, exception);
            else
                Debug.LogErrorFormat(context, "{0}\n{1}", message, exception);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogException(UnityEngine.Object context, System.Exception exception, string message)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Exception, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat(context, "{0}: {1}\n{2}", DEFAULT_TAG, message, exception);
            else
                Debug.LogErrorFormat(context, "{0}\n{1}", message, exception);
        }
        #endregion

        #region LogExceptionFormatImpl

        /// <summary>
        /// Same layout as the message overloads, but the message is first built with string.Format
        /// from format and args; e.g. "load {0} failed" with "map" becomes "load map failed" above
        /// the exception.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogExceptionFormat(string tag, System.Exception exception, string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Exception, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat("{0}: {1}\n{2}", tag, string.Format(format, args), exception);
            else
                Debug.LogErrorFormat("{0}\n{1}", string.Format(format, args), exception);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogExceptionFormat(System.Exception exception, string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Exception, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat("{0}: {1}\n{2}", DEFAULT_TAG, string.Format(format, args), exception);
            else
                Debug.LogErrorFormat("{0}\n{1}", string.Format(format, args), exception);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogExceptionFormat(string tag, UnityEngine.Object context, System.Exception exception, string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Exception, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat(context, "{0}: {1}\n{2}", tag, string.Format(format, args), exception);
            else
                Debug.LogErrorFormat(context, "{0}\n{1}", string.Format(format, args), exception);
        }

        /// <summary>
        /// Untagged, context-linked exception with a formatted message; the label shown, when
        /// allowed, is DEFAULT_TAG.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogExceptionFormat(UnityEngine.Object context, System.Exception exception, string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Exception, out showLabel))
                return;

            if (showLabel)
                Debug.LogErrorFormat(context, "{0}: {1}\n{2}", DEFAULT_TAG, string.Format(format, args), exception);
            else
                Debug.LogErrorFormat(context, "{0}\n{1}", string.Format(format, args), exception);
        }
        #endregion

        #region LogFormatImpl

        /// <summary>
        /// Info-level formatted logging; labelled output wraps the pre-formatted text, unlabelled
        /// output hands format and args to Debug.LogFormat directly.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogFormat(string tag, string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Info, out showLabel))
                return;

            if (showLabel)
                Debug.LogFormat("{0}: {1}", tag, string.Format(format, args));
            else
                Debug.LogFormat(format, args);
        }


        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogFormat(string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Info, out showLabel))
                return;

            if (showLabel)
                Debug.LogFormat("{0}: {1}", DEFAULT_TAG, string.Format(format, args));
            else
                Debug.LogFormat(format, args);
        }

        /// <summary>
        /// Context goes first in both Debug.LogFormat calls, matching Unity's overload that takes
        /// the context object ahead of the format.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogFormat(string tag, UnityEngine.Object context, string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Info, out showLabel))
                return;

            if (showLabel)
                Debug.LogFormat(context, "{0}: {1}", tag, string.Format(format, args));
            else
                Debug.LogFormat(context, format, args);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogFormat(UnityEngine.Object context, string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Info, out showLabel))
                return;

            if (showLabel)
                Debug.LogFormat(context, "{0}: {1}", DEFAULT_TAG, string.Format(format, args));
            else
                Debug.LogFormat(context, format, args);
        }
        #endregion

        #region LogWarningImpl

        /// <summary>
        /// Warnings test the Warning bit (4) and keep Unity's warning severity on both the labelled
        /// and unlabelled paths.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogWarning(string tag, object message)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Warning, out showLabel))
                return;

            if (showLabel)
                Debug.LogWarningFormat("{0}: {1}", tag, message);
            else
                Debug.LogWarning(message);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogWarning(object message)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Warning, out showLabel))
                return;

            if (showLabel)
                Debug.LogWarningFormat("{0}: {1}", DEFAULT_TAG, message);
            else
                Debug.LogWarning(message);
        }

        /// <summary>
        /// Context-linked warning; filtering depends only on the tag and the Warning bit.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogWarning(string tag, UnityEngine.Object context, object message)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Warning, out showLabel))
                return;

            if (showLabel)
                Debug.LogWarningFormat(context, "{0}: {1}", tag, message);
            else
                Debug.LogWarning(message, context);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogWarning(UnityEngine.Object context, object message)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Warning, out showLabel))
                return;

            if (showLabel)
                Debug.LogWarningFormat(context, "{0}: {1}", DEFAULT_TAG, message);
            else
                Debug.LogWarning(message, context);
        }
        #endregion

        #region LogWarningFormatImpl

        /// <summary>
        /// Mirrors LogFormat at warning severity, with the same pre-format-then-wrap rule when the
        /// label is shown.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogWarningFormat(string tag, string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Warning, out showLabel))
                return;

            if (showLabel)
                Debug.LogWarningFormat("{0}: {1}", tag, string.Format(format, args));
            else
                Debug.LogWarningFormat(format, args);
        }

        /// <summary>
        /// Untagged formatted warning; tests the Warning bit under the empty key.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogWarningFormat(string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Warning, out showLabel))
                return;

            if (showLabel)
                Debug.LogWarningFormat("{0}: {1}", DEFAULT_TAG, string.Format(format, args));
            else
                Debug.LogWarningFormat(format, args);
        }

        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogWarningFormat(string tag, UnityEngine.Object context, string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(tag, Settings.Level.Warning, out showLabel))
                return;

            if (showLabel)
                Debug.LogWarningFormat(context, "{0}: {1}", tag, string.Format(format, args));
            else
                Debug.LogWarningFormat(context, format, args);
        }

        /// <summary>
        /// Context-linked and untagged, so it is filtered under the empty key and labelled with
        /// DEFAULT_TAG.
        /// </summary>
        [Conditional("ENABLE_TAGGED_LOGS")]
        public static void LogWarningFormat(UnityEngine.Object context, string format, params object[] args)
        {
            bool showLabel;

            if (!CanLog(string.Empty, Settings.Level.Warning, out showLabel))
                return;

            if (showLabel)
                Debug.LogWarningFormat(context, "{0}: {1}", DEFAULT_TAG, string.Format(format, args));
            else
                Debug.LogWarningFormat(context, format, args);
        }
        #endregion

        /// <summary>
        /// Shared gate for every public method: returns whether the message should be emitted and,
        /// through showLabel, whether the tag prefix is wanted.
        /// </summary>
        private static bool CanLog(string tag, Settings.Level level, out bool showLabel)
        {
            // An out parameter must be assigned before any return; true matches the behaviour when
            // no rule exists.
            showLabel = true;

            // No Settings means no filtering, so logging still works before the delegate is wired
            // up.
            if (Settings == null)
                return true;

            // The Settings result and its showLabel value are passed straight through to the
            // caller.
            return Settings.canLog(tag, level, out showLabel);
        }
    }
}
