/*
 * Runs schema-wide maintenance on the "onboarding" schema: drop structures, clear data, create
 * structures, export and import. Every operation opens a system data context from the factory and
 * passes SchemaName to it. Creation builds its scripts from the assembly that holds this class,
 * makes sure the schema exists, then runs the scripts.
 */
using Prireto.Common.DataAccess.Interfaces;
using Prireto.Common.DataAccess.Utils;
using Prireto.Onboarding.DataAccess.Interfaces;
using Prireto.Onboarding.DataAccess.PostgreSQL.Interfaces;
using Microsoft.Extensions.Logging;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.Services
{
    public class OnboardingDataManagementServices : IOnboardingDataManagementServices
    {
        private readonly IOnboardingDataContextFactory _factory;
        private readonly ILogger<OnboardingDataManagementServices> _logger;

        public OnboardingDataManagementServices(IOnboardingDataContextFactory dataContextFactory, ILoggerFactory loggerFactory)
        {
            _factory = dataContextFactory;
            _logger = loggerFactory.CreateLogger<OnboardingDataManagementServices>();
        }

        public string SchemaName => "onboarding";
        /// <summary>
        /// Passes SchemaName to the system context's RemoveAllStructures.
        /// </summary>
        public void RemoveAllStructures()
        {
            using var context = _factory.CreateSystemDataContext();

            context.RemoveAllStructures(SchemaName);
           
        }

        public void RemoveAllData()
        {
            using var context = _factory.CreateSystemDataContext();

            // The true argument is passed to the shared RemoveAllData as it stands.
            context.RemoveAllData(SchemaName, true);
        }

        public void CreateAllStructures()
        {
          _logger.LogInformation("OnboardingDataManagementServices.CreateAllStructures - Schema = [{schemaName}] - Begin ", SchemaName);
          
            var assembly = GetType().Assembly;
            // Scripts come from the assembly this class lives in, so they follow that assembly
            // when it is deployed.
            var builder = new DatabaseScriptBuilder(assembly);

            var dbScripts = builder.Build();

            // This context is disposed by hand after the scripts run, not with a using
            // declaration.
            var context = _factory.CreateSystemDataContext();
            // The schema must exist before the scripts that create objects in it run.
            context.EnsureSchemaExists(SchemaName);
            context.RunDatabaseScripts(dbScripts, false);
            context.Dispose();
            
          _logger.LogInformation("OnboardingDataManagementServices.CreateAllStructures - Schema = [{schemaName}] - Finished ", SchemaName);
          
        }

        public void ExportAllData(string outputDir)
        {
            using var context = _factory.CreateSystemDataContext();

            context.ExportAllData(SchemaName, outputDir);
        }

        /// <summary>
        /// The parameter named outputDir is the directory the import reads from.
        /// </summary>
        public void ImportAllData(string outputDir)
        {
            using var context = _factory.CreateSystemDataContext();

            context.ImportAllData(SchemaName, outputDir);
        }
    }
}
