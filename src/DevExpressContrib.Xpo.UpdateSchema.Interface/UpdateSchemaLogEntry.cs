/*
 * A persistent XPO log record holding a message, an optional exception type and text, a level, a
 * sequence counter and its creation time. The level is stored as its name string through
 * UpdateSchemaLogLevelConverter, and FullException joins the exception parts for display without
 * being persisted.
 */
namespace DevExpressContrib.Xpo.UpdateSchema.Interface
{
    using DevExpress.Xpo;
    using DevExpress.Xpo.Metadata;
    using System;

    public class UpdateSchemaLogEntry : XPObject
    {
        private int counter;
        private string exceptionText;
        private string exceptionType;
        private DateTime logTime;
        private string message;
        private UpdateSchemaLogLevel updateSchemaLogLevel;

        public UpdateSchemaLogEntry(Session session, string message, string exceptionType, string exceptionText, UpdateSchemaLogLevel updateSchemaLogLevel, int counter)
            : this(session)
        {
            this.Counter = counter;
            this.Message = message;

            // Empty or null exception values leave these fields null rather than storing empty
            // strings.
            if (!string.IsNullOrEmpty(exceptionType)) { this.ExceptionType = exceptionType; }
            if (!string.IsNullOrEmpty(exceptionText)) { this.ExceptionText = exceptionText; }

            this.UpdateSchemaLogLevel = updateSchemaLogLevel;
        }

        /// <summary>
        /// LogTime is taken from the local clock when the object is constructed.
        /// </summary>
        public UpdateSchemaLogEntry(Session session) : base(session) { this.LogTime = DateTime.Now; }

        public int Counter
        {
            get { return this.counter; }
            set { base.SetPropertyValue<int>("Counter", ref this.counter, value); }
        }

        [Size(1024)]
        public string ExceptionText
        {
            get { return this.exceptionText; }
            set { base.SetPropertyValue<string>("ExceptionText", ref this.exceptionText, value); }
        }

        [Size(50)]
        public string ExceptionType
        {
            get { return this.exceptionType; }
            set { base.SetPropertyValue<string>("ExceptionType", ref this.exceptionType, value); }
        }

        [NonPersistent]
        public string FullException
        {
            get
            {
                // Only the text decides: an entry with type "IOException" but empty text yields
                // null, not a partial string.
                if (string.IsNullOrEmpty(this.ExceptionText)) { return null; }
                return string.Format("{0} - {1}", this.ExceptionType, this.ExceptionText);
            }
        }

        public DateTime LogTime
        {
            get { return this.logTime; }
            set { base.SetPropertyValue<DateTime>("LogTime", ref this.logTime, value); }
        }

        [Size(256)]
        public string Message
        {
            get { return this.message; }
            set { base.SetPropertyValue<string>("Message", ref this.message, value); }
        }

        /// <summary>
        /// Stored as the level's name, e.g. Warning as "Warning", which is the string
        /// UpdateSchemaLogger.Count matches on.
        /// </summary>
        [ValueConverter(typeof(UpdateSchemaLogLevelConverter))]
        public UpdateSchemaLogLevel UpdateSchemaLogLevel
        {
            get { return this.updateSchemaLogLevel; }
            set { base.SetPropertyValue<UpdateSchemaLogLevel>("UpdateSchemaLogLevel", ref this.updateSchemaLogLevel, value); }
        }
    }
}
