/*
 * Creates Onboarding and system data contexts from the connection details held by the shared base
 * factory, and names the schema they use.
 */
using Prireto.Common.DataAccess;
using Prireto.Common.DataAccess.Base;
using Prireto.Common.DataAccess.Interfaces;
using Prireto.Common.DataAccess.PostgreSQL;
using Prireto.Onboarding.DataAccess.PostgreSQL.AppCode;
using Prireto.Onboarding.DataAccess.PostgreSQL.Interfaces;
using Microsoft.Extensions.Logging;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Services
{
    public class OnboardingDataContextFactory : DataContextFactoryBase<OnboardingDataContext>,IOnboardingDataContextFactory
    {
        public OnboardingDataContextFactory(IConnectionStringProvider connectionStringProvider,IDataContextRegistry dataContextRegistry, ILoggerFactory loggerFactory) : base(connectionStringProvider,dataContextRegistry,loggerFactory){}

        /// <summary>
        /// The caller member name is passed through to the context; the data services here call
        /// Create() with no argument.
        /// </summary>
        public override OnboardingDataContext Create(string callerMemberName = "")
        {
            return new OnboardingDataContext(DataContextRegistry, ConnectionString, DataSource, LoggerFactory, callerMemberName);
        }

        /// <summary>
        /// The system context backs the schema-wide operations in OnboardingDataManagementServices.
        /// </summary>
        public override ISystemDataContext CreateSystemDataContext(string callerMemberName = "")
        {
            return new SystemDataContext(DataContextRegistry, ConnectionString, DataSource, LoggerFactory, callerMemberName);
        }

        /// <summary>
        /// OnboardingDataManagementServices.SchemaName returns the same literal, so a rename must
        /// change both.
        /// </summary>
        public override string GetSchemaName()
        {
            return "onboarding";
        }
    }
}
