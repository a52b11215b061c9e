/*
 * Runs a database schema upgrade for XPO persistent types taken from assemblies and/or individual
 * types. Update selects a provider from the connection string's XpoProvider value. If the database
 * exists, Update collects update items (column renames, deletes, and string length grow or shrink)
 * and applies the before-stage items. It then runs XPO's own UpdateSchema and applies the
 * after-stage items. If the database does not exist, only XPO's update runs. Each item first
 * passes UpdateAllowed, which checks provider support, the allowed update types, and the index and
 * foreign key conditions. Failures are logged to UpdateSchemaLogger, and Update returns true only
 * if no Error-level entry exists and the optional schema version stamp succeeds.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Exceptions;
using DevExpressContrib.Core;
using DevExpressContrib.Core.Interface;
using DevExpressContrib.Xpo.UpdateSchema.Interface;

namespace DevExpressContrib.Xpo.UpdateSchema {

    public class UpdateSchema : IDisposable {
        /// <summary>
        /// Filled lazily on the first provider lookup and reused by later Update calls. Lookups use
        /// the upper-cased XPO provider name as the key.
        /// </summary>
        private Dictionary<string, Type> availableProviders;
        /// <summary>
        /// May be null; in that case Update skips the version stamp.
        /// </summary>
        private ISchemaVersion schemaVersion;
        /// <summary>
        /// Filled by UpdateItemManager during RetrieveUpdateItems, then walked by UpdateItems once
        /// per stage in list order.
        /// </summary>
        private List<UpdateItemInfo> updateItems;

        #region Constructors

        public UpdateSchema(string connectionString, ISchemaVersion schemaVersion, IServicesHelper servicesHelper) {
            GuardAgainst.ArgumentIsNullOrEmpty(connectionString, "connectionString");

            this.schemaVersion = schemaVersion;

            ServicesHelper = servicesHelper;
            ConnectionString = connectionString;
            // By default XPO may create both the database and its schema.
            AutoCreateOption = AutoCreateOption.DatabaseAndSchema;
            // Shrinking is not in the default set, so shrink items are refused, with a log entry,
            // unless the caller adds ShrinkColumnStringLength.
            UpdateSchemaTypes = UpdateSchemaType.GrowColumnStringLength |
                                UpdateSchemaType.RenameColumn |
                                UpdateSchemaType.DeleteColumn;

            UpdateSchemaLogger = new UpdateSchemaLogger();

            updateItems = new List<UpdateItemInfo>();

            AdditionalProviderAssemblies = new List<Assembly>();

            // With false, a failed item is logged and the remaining items still run.
            AbortUpdateWithFirstError = false;
        }

        /// <summary>
        /// A null services helper is replaced by DefaultServicesHelper when Update starts.
        /// </summary>
        public UpdateSchema(string connectionString, ISchemaVersion schemaVersion) : this(connectionString, schemaVersion, null) {}

        public UpdateSchema(string connectionString, IServicesHelper servicesHelper) : this(connectionString, null, servicesHelper) {}

        public UpdateSchema(string connectionString) : this(connectionString, null, null) {}

        #endregion Constructors

        #region Public Properties

        public bool AbortUpdateWithFirstError { get; set; }

        public List<Assembly> AdditionalProviderAssemblies { get; private set; }

        public AutoCreateOption AutoCreateOption { get; set; }

        public string ConnectionString { get; private set; }

        public int ErrorCount {
            // Update also reads this count to decide its final result.
            get { return UpdateSchemaLogger.Count(UpdateSchemaLogLevel.Error); }
        }

        public IServicesHelper ServicesHelper { get; set; }

        public UpdateSchemaLogger UpdateSchemaLogger { get; private set; }

        public UpdateSchemaType UpdateSchemaTypes { get; set; }

        public int WarningCount {
            get { return UpdateSchemaLogger.Count(UpdateSchemaLogLevel.Warning); }
        }

        #endregion Public Properties

        #region Public Methods

        public void Dispose() {
            UpdateSchemaLogger.Dispose();
        }

        public void SaveLog(string fileName) {
            UpdateSchemaLogger.Save(fileName);
        }

        public bool Update(Assembly assembly) {
            GuardAgainst.ArgumentIsNull(assembly, "assembly");

            return Update(new[] {assembly});
        }

        public bool Update(Assembly[] assemblies) {
            GuardAgainst.ArgumentIsNull(assemblies, "assemblies");
            // An empty array is rejected as well as null.
            GuardAgainst.ArgumentIntegerIsLessThanOrEqualToZero(assemblies.Length, "assemblies.Length");

            return Update(assemblies, new Type[] {});
        }

        public bool Update(Type type) {
            GuardAgainst.ArgumentIsNull(type, "type");

            return Update(new[] {type});
        }

        public bool Update(Type[] types) {
            GuardAgainst.ArgumentIsNull(types, "types");
            GuardAgainst.ArgumentIntegerIsLessThanOrEqualToZero(types.Length, "types.Length");

            return Update(new Assembly[] {}, types);
        }

        public bool Update(Assembly[] assemblies, Type[] types) {
            // This overload accepts null or empty for one argument but throws when both are
            // absent.
            if (!ThereAreAssemblies(assemblies) && !ThereAreTypes(types)) {
                throw new ArgumentException("There must be at least one assembly or one type.");
            }

            var result = true;

            // Must run before the first GetString call below, since the helper may still be null
            // at this point.
            ServicesHelperInitialize();
            UpdateSchemaLogger.Initialize();

            UpdateSchemaLogger.Log(ServicesHelper.GetString("UpdateStarted"));

            IUpdateSchemaProvider updateSchemaProvider = null;

            try {
                // Throws InvalidOperationException when no provider matches. The try has no catch,
                // so that exception leaves Update after finally disposes any provider created.
                updateSchemaProvider = GetUpdateSchemaProvider();

                UpdateSchemaLogger.Log(string.Format(ServicesHelper.GetString("XpoProviderTypeString"),
                    updateSchemaProvider.XpoProviderTypeString));

                // Shares the logger so the provider's success messages land in the same log and
                // count.
                updateSchemaProvider.UpdateSchemaLogger = UpdateSchemaLogger;

                // A missing database has no columns to alter, so XPO alone creates it according to
                // AutoCreateOption.
                if (updateSchemaProvider.DatabaseExists()) {
                    updateSchemaProvider.Open();

                    RetrieveUpdateItems(assemblies, types, updateSchemaProvider);

                    if (updateItems.Count == 0) {
                        result = XpoUpdateSchema(assemblies, types);
                    }
                    else {
                        // && short-circuits: a false from the before stage (only possible with
                        // AbortUpdateWithFirstError) skips both the XPO update and the after
                        // stage.
                        result = UpdateItems(UpdateSchemaOrder.BeforeXpoSchemaUpdate, updateSchemaProvider) &&
                                 XpoUpdateSchema(assemblies, types) &&
                                 UpdateItems(UpdateSchemaOrder.AfterXpoSchemaUpdate, updateSchemaProvider);
                    }
                }
                else {
                    result = XpoUpdateSchema(assemblies, types);
                }
            }
            finally {
                if (updateSchemaProvider != null) {
                    updateSchemaProvider.Dispose();
                }
            }

            UpdateSchemaLogger.Log(ServicesHelper.GetString("UpdateComplete"));

            // The version is stamped only after every schema step reported success.
            if (result && schemaVersion != null) {
                result = UpdateSchemaVersion();
            }

            if (result) {
                // An item failure that was logged while abort is off still makes Update return
                // false here, even though every step returned true.
                result = ErrorCount == 0;
            }
            return result;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns true when the item is skipped, and false when its exception is caught and logged.
        /// </summary>
        private bool DeleteColumn(UpdateSchemaOrder order, UpdateItemInfo updateItem, IUpdateSchemaProvider updateSchemaProvider) {
            var result = true;
            if (UpdateAllowed(updateSchemaProvider, updateItem)) {
                try {
                    // The provider also returns true when the item does not belong to the current
                    // stage and nothing was done.
                    result = updateSchemaProvider.DeleteColumn(order, updateItem);
                }
                catch (Exception ex) {
                    LogException(updateItem, ex);
                    result = false;
                }
            }
            return result;
        }

        private void GetAvailableProviders() {
            availableProviders = new Dictionary<string, Type>();
            UpdateSchemaProviderRegister.GetAvailableProviders(availableProviders, AdditionalProviderAssemblies);
        }

        private IUpdateSchemaProvider GetUpdateSchemaProvider() {
            // Provider discovery runs once per instance, including AdditionalProviderAssemblies as
            // they are at that moment.
            if (availableProviders == null) {
                GetAvailableProviders();
            }

            string xpoProviderTypeString;
            if (UpdateSchemaProviderHelper.TryGetXpoProvider(ConnectionString, out xpoProviderTypeString)) {
                Type updateSchemaProviderType;
                // The name is upper-cased before lookup; for example "MSSqlServer" is looked up as
                // "MSSQLSERVER".
                if (availableProviders.TryGetValue(xpoProviderTypeString.ToUpper(), out updateSchemaProviderType)) {
                    var shortConnectionString = UpdateSchemaProviderHelper.RemoveXpoProviderTypeParameter(ConnectionString);
                    // Activator selects the provider's (string, IServicesHelper) constructor; the
                    // connection string no longer carries the XpoProvider part.
                    return (IUpdateSchemaProvider) Activator.CreateInstance(updateSchemaProviderType, shortConnectionString, ServicesHelper);
                }
            }

            // Reached when the connection string has no XpoProvider part or when no registered
            // provider matches it.
            throw new InvalidOperationException("Cannot find appropriate DevExpressContrib.Xpo.UpdateSchema provider.",
                new CannotFindAppropriateConnectionProviderException(ConnectionString));
        }

        private void LogException(UpdateItemInfo updateItem, Exception exception) {
            var message = exception.Message;
            // Only one level of inner exception is appended to the logged message.
            if (exception.InnerException != null) {
                message += string.Format(" - {0}", exception.InnerException.Message);
            }
            UpdateSchemaLogger.Log(
                string.Format(ServicesHelper.GetString("UpdateItemFailure"), updateItem),
                exception.GetType().ToString(), message, UpdateSchemaLogLevel.Error);
        }

        private bool ModifyColumnStringLength(UpdateSchemaOrder order, UpdateItemInfo updateItem,
            IUpdateSchemaProvider updateSchemaProvider) {
            var result = true;
            if (UpdateAllowed(updateSchemaProvider, updateItem)) {
                // Grow items skip the truncation check entirely and go straight to the provider.
                var ignoreTruncation = updateItem.UpdateSchemaType == UpdateSchemaType.GrowColumnStringLength;

                var ignoreTruncationSpecified =
                    (UpdateSchemaIgnoreConditionsHelper.
                        ContainsIgnoreCondition(updateItem.IgnoreConditions,
                            UpdateSchemaIgnoreConditions.TruncateString));

                result = ignoreTruncation;
                if (!result) {
                    var columnStringValuesWillBeTruncated =
                        updateSchemaProvider.ColumnStringValuesWillBeTruncated(updateItem.TableName, updateItem.ColumnName,
                            updateItem.Size);

                    // A shrink proceeds when no value would be cut or when the item declares
                    // TruncateString. For example, shrinking to 50 with a 60-character value and
                    // no such condition yields false without logging an error here.
                    result = ignoreTruncationSpecified || !columnStringValuesWillBeTruncated;

                    // This check runs in both stages, although the provider only alters the column
                    // in the after stage.
                    if (ignoreTruncationSpecified) {
                        if (columnStringValuesWillBeTruncated) {
                            UpdateSchemaLogger.Log(
                                string.Format(ServicesHelper.GetString("AttemptingToIgnoreTruncatedStrings"), updateItem),
                                UpdateSchemaLogLevel.Warning);
                        }
                    }
                }

                if (result) {
                    try {
                        result = updateSchemaProvider.ModifyStringColumnSize(order, updateItem);
                    }
                    catch (Exception ex) {
                        LogException(updateItem, ex);
                        result = false;
                    }
                }
            }
            return result;
        }

        private bool RenameColumn(UpdateSchemaOrder order, UpdateItemInfo updateItem, IUpdateSchemaProvider updateSchemaProvider) {
            var result = true;
            if (UpdateAllowed(updateSchemaProvider, updateItem)) {
                try {
                    result = updateSchemaProvider.RenameColumn(order, updateItem);
                }
                catch (Exception ex) {
                    LogException(updateItem, ex);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Types are read first; assemblies are read only if reading the types succeeded.
        /// </summary>
        private bool RetrieveUpdateItems(Assembly[] assemblies, Type[] types, IUpdateSchemaProvider updateSchemaProvider) {
            var result = true;

            var updateItemManager = new UpdateItemManager(updateItems, UpdateSchemaLogger, ServicesHelper);

            UpdateSchemaLogger.Log(ServicesHelper.GetString("RetrievingUpdateItems"));

            if (ThereAreTypes(types)) {
                result = updateItemManager.RetrieveUpdateItems(types, updateSchemaProvider);
            }

            if (result && ThereAreAssemblies(assemblies)) {
                result = updateItemManager.RetrieveUpdateItems(assemblies, updateSchemaProvider);
            }

            return result;
        }

        private void ServicesHelperInitialize() {
            if (ServicesHelper == null) {
                ServicesHelper = new DefaultServicesHelper();
            }
        }

        private bool ThereAreAssemblies(Assembly[] assemblies) {
            return assemblies != null && assemblies.Length > 0;
        }

        private bool ThereAreTypes(Type[] types) {
            return types != null && types.Length > 0;
        }

        /// <summary>
        /// Every item triggers both an index lookup and a foreign key lookup; the foreign key
        /// lookup runs sp_fkeys once per table.
        /// </summary>
        private bool UpdateAllowed(IUpdateSchemaProvider updateSchemaProvider, UpdateItemInfo updateItem) {
            var updateTypeSupported = updateSchemaProvider.SupportsUpdateSchemaType(updateItem.UpdateSchemaType);

            var updateTypeAllowed = UpdateSchemaTypeHelper.ContainsUpdateSchemaType(UpdateSchemaTypes, updateItem.UpdateSchemaType);

            var ignoreIndexSpecified =
                UpdateSchemaIgnoreConditionsHelper.ContainsIgnoreCondition(updateItem.IgnoreConditions, UpdateSchemaIgnoreConditions.Index);

            // For rename items, ColumnName is the new name, so the index and foreign key checks
            // look at that name.
            var columnHasIndex = updateSchemaProvider.ColumnHasIndex(updateItem.TableName, updateItem.ColumnName);

            var ignoreForeignKeySpecified =
                UpdateSchemaIgnoreConditionsHelper.ContainsIgnoreCondition(updateItem.IgnoreConditions, UpdateSchemaIgnoreConditions.ForeignKey);

            var columnHasForeignKeyRelationship = updateSchemaProvider.ColumnHasForeignKeyRelationship(updateItem.TableName,
                updateItem.ColumnName);

            // For example, a delete of an indexed column whose item lacks the Index ignore
            // condition gives false. Nothing is logged for that case below, only for the support
            // and allowed-type cases.
            var result = updateTypeSupported && updateTypeAllowed &&
                         (ignoreIndexSpecified || !columnHasIndex) &&
                         (ignoreForeignKeySpecified || !columnHasForeignKeyRelationship);

            if (!result) {
                if (!updateTypeSupported) {
                    UpdateSchemaLogger.Log(string.Format(ServicesHelper.GetString("NoProviderSupportForUpdateType"), updateItem));
                }

                if (!updateTypeAllowed) {
                    UpdateSchemaLogger.Log(string.Format(ServicesHelper.GetString("UpdateTypeIsNotAllowed"), updateItem));
                }
            }

            // The ignore warnings are written whenever the item asks to ignore an index or foreign
            // key that the column has.
            if (ignoreIndexSpecified) {
                if (columnHasIndex) {
                    UpdateSchemaLogger.Log(
                        string.Format(ServicesHelper.GetString("AttemptingToIgnoreIndex"), updateItem),
                        UpdateSchemaLogLevel.Warning);
                }
            }

            if (ignoreForeignKeySpecified) {
                if (columnHasForeignKeyRelationship) {
                    UpdateSchemaLogger.Log(
                        string.Format(ServicesHelper.GetString("AttemptingToIgnoreForeignKey"), updateItem),
                        UpdateSchemaLogLevel.Warning);
                }
            }

            return result;
        }

        private bool UpdateItems(UpdateSchemaOrder order, IUpdateSchemaProvider updateSchemaProvider) {
            var result = true;
            foreach (var updateItem in updateItems) {
                // Update types not listed here are skipped without being logged.
                switch (updateItem.UpdateSchemaType) {
                    case UpdateSchemaType.ShrinkColumnStringLength:
                    case UpdateSchemaType.GrowColumnStringLength:
                        // A failure stops the loop only when AbortUpdateWithFirstError is set;
                        // otherwise result stays true.
                        if (!ModifyColumnStringLength(order, updateItem, updateSchemaProvider) && AbortUpdateWithFirstError) {
                            result = false;
                        }
                        break;

                    case UpdateSchemaType.DeleteColumn:
                        if (!DeleteColumn(order, updateItem, updateSchemaProvider) && AbortUpdateWithFirstError) {
                            result = false;
                        }
                        break;

                    case UpdateSchemaType.RenameColumn:
                        if (!RenameColumn(order, updateItem, updateSchemaProvider) && AbortUpdateWithFirstError) {
                            result = false;
                        }
                        break;
                }
                if (!result) {
                    break;
                }
            }
            // The aborted message is written only when the loop stopped early.
            if (!result) {
                UpdateSchemaLogger.Log(ServicesHelper.GetString("UpdatesAborted"));
            }
            return result;
        }

        private bool UpdateSchemaVersion() {
            var result = true;

            // When the version object has neither a connection string nor a data layer, it uses
            // this update's connection string.
            if (string.IsNullOrEmpty(schemaVersion.ConnectionString) && schemaVersion.DataLayer == null) {
                schemaVersion.ConnectionString = ConnectionString;
            }

            // When the stored version already matches, the stamp is skipped and this method
            // returns true.
            if (schemaVersion.HasSchemaVersionBeenUpdated) {
                UpdateSchemaLogger.Log(string.Format(ServicesHelper.GetString("UpdateSchemaVersionNotNeeded"),
                    schemaVersion.RequiredSchemaVersion));
            }
            else {
                result = schemaVersion.UpdateSchemaVersion();

                if (result) {
                    UpdateSchemaLogger.Log(string.Format(ServicesHelper.GetString("UpdateSchemaVersionSuccess"),
                        schemaVersion.RequiredSchemaVersion));
                }
                else {
                    UpdateSchemaLogger.Log(
                        string.Format(ServicesHelper.GetString("UpdateSchemaVersionFailure"),
                            schemaVersion.RequiredSchemaVersion,
                            schemaVersion.CurrentSchemaVersion),
                        UpdateSchemaLogLevel.Error);
                }
            }
            return result;
        }

        private bool XpoUpdateSchema(Assembly[] assemblies, Type[] types) {
            UpdateSchemaLogger.Log(ServicesHelper.GetString("XpoUpdateSchemaStarted"));

            // Uses the full connection string, including XpoProvider, so XPO picks its own data
            // store. AutoCreateOption controls whether XPO may create missing objects.
            using (var dl = XpoDefault.GetDataLayer(ConnectionString, AutoCreateOption)) {
                using (var session = new Session(dl)) {
                    if (ThereAreAssemblies(assemblies)) {
                        session.UpdateSchema(assemblies);
                        // Object type records are created right after each schema update, first
                        // for assemblies and then for types.
                        session.CreateObjectTypeRecords(assemblies);
                    }

                    if (ThereAreTypes(types)) {
                        session.UpdateSchema(types);
                        session.CreateObjectTypeRecords(types);
                    }

                    session.Connection.Close();
                }
                dl.Connection.Close();
            }
            UpdateSchemaLogger.Log(ServicesHelper.GetString("XpoUpdateSchemaComplete"));

            // Always returns true; failures inside XPO surface as exceptions out of Update.
            return true;
        }

        #endregion Private Methods
    }
}
