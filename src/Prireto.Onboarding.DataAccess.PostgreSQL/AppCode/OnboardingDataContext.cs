/*
 * An Entity Framework Core context for the onboarding schema, which also runs raw Npgsql work that
 * EF does not cover. OnModelCreating applies one mapping class per entity and binds a C# stub to
 * the vehicle_matches_fleet SQL function. Three listener methods each hold an open connection,
 * issue LISTEN on one channel, and call a caller-supplied callback on every notification until
 * cancelled. Separate methods bulk-upsert UICC properties inside a transaction and bulk-insert
 * vehicle groups or asset types from async streams. All of these read the schema name set in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Prireto.Common.DataAccess.Interfaces;
using Prireto.Common.DataAccess.PostgreSQL;
using Prireto.Onboarding.DataAccess.Domain;
using Prireto.Onboarding.DataAccess.PostgreSQL.Mappings;
using Npgsql;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Prireto.Onboarding.DataAccess.PostgreSQL.AppCode
{
    public class OnboardingDataContext : PostgreSQLDbContext
    {
        #region SQL function stubs

        /// <summary>Maps to the vehicle_matches_fleet SQL function.</summary>
        /// <remarks>Always throws when called in C#; LINQ queries are translated to SQL.</remarks>
        public static bool VehicleMatchesFleet(string fleetIds, string vehicleId)
            => throw new NotSupportedException();

        #endregion

        #region DbSet Properties

        public DbSet<VehicleDto> Vehicles { get; set; }
        public DbSet<AssetTypeDto> AssetTypes { get; set; }
        public DbSet<SystemConfigurationDto> SystemConfigurations { get; set; }
        public DbSet<ProductTypeDto> ProductTypes { get; set; }
        public DbSet<ProductCategoryDto> ProductCategories { get; set; }
        public DbSet<ProductDto> Products { get; set; }
        public DbSet<ProductTypePropertyDto> ProductTypeProperties { get; set; }
        public DbSet<AssetEnumDto> AssetEnums { get; set; }
        public DbSet<DemPropertyDto> DemProperties { get; set; }
        public DbSet<DisplayConfigurationDto> DisplayConfigurations { get; set; }
        public DbSet<UiccPropertyDto> UiccProperties { get; set; }
        public DbSet<VehicleGroupDto> VehicleGroups { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The schema is set here, before EF builds the model on first use, because OnModelCreating
        /// reads SchemaName for both the default schema and the function schema.
        /// </summary>
        public OnboardingDataContext(IDataContextRegistry dbContextRegistry, string connectionString, NpgsqlDataSource dataSource, ILoggerFactory loggerFactory, string context = "") : base(dbContextRegistry, connectionString, dataSource, loggerFactory, context)
        {
            SetSchemaName("onboarding");
        }

        #endregion

        #region Model Configuration

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            modelBuilder.HasDefaultSchema(SchemaName);

            // Calling Entity<T>() registers each type in the model, so the Cam, Cpu, Dpm, Poe, Sys
            // and Vcg property types are mapped even though no DbSet exposes them.
            new VehicleDtoMap().Configure(modelBuilder.Entity<VehicleDto>());
            new AssetTypeDtoMap().Configure(modelBuilder.Entity<AssetTypeDto>());
            new SystemConfigurationDtoMap().Configure(modelBuilder.Entity<SystemConfigurationDto>());
            new ProductTypeDtoMap().Configure(modelBuilder.Entity<ProductTypeDto>());
            new ProductCategoryDtoMap().Configure(modelBuilder.Entity<ProductCategoryDto>());
            new ProductDtoMap().Configure(modelBuilder.Entity<ProductDto>());
            new ProductTypePropertyDtoMap().Configure(modelBuilder.Entity<ProductTypePropertyDto>());
            new CamPropertyDtoMap().Configure(modelBuilder.Entity<CamPropertyDto>());
            new CpuPropertyDtoMap().Configure(modelBuilder.Entity<CpuPropertyDto>());
            new DemPropertyDtoMap().Configure(modelBuilder.Entity<DemPropertyDto>());
            new DpmPropertyDtoMap().Configure(modelBuilder.Entity<DpmPropertyDto>());
            new PoePropertyDtoMap().Configure(modelBuilder.Entity<PoePropertyDto>());
            new SysPropertyDtoMap().Configure(modelBuilder.Entity<SysPropertyDto>());
            new VcgPropertyDtoMap().Configure(modelBuilder.Entity<VcgPropertyDto>());
            new AssetEnumDtoMap().Configure(modelBuilder.Entity<AssetEnumDto>());
            new DisplayConfigurationDtoMap().Configure(modelBuilder.Entity<DisplayConfigurationDto>());
            new UiccPropertyDtoMap().Configure(modelBuilder.Entity<UiccPropertyDto>());
            new VehicleGroupDtoMap().Configure(modelBuilder.Entity<VehicleGroupDto>());

            // The lookup uses the exact (string, string) signature, and the null-forgiving
            // operator covers GetMethod's nullable return. LINQ calls to VehicleMatchesFleet then
            // translate to vehicle_matches_fleet(fleetIds, vehicleId) in the same schema as the
            // tables.
            modelBuilder
                .HasDbFunction(typeof(OnboardingDataContext).GetMethod(nameof(VehicleMatchesFleet), [typeof(string), typeof(string)])!)
                .HasName("vehicle_matches_fleet")
                .HasSchema(SchemaName);
        }

        #endregion

        #region Notification Handling

        /// <summary>
        /// The handler is attached before LISTEN runs, so no notification on the open connection is
        /// missed. The callback ignores the payload and runs once per notification. The connection
        /// stays open for the whole loop and is disposed when the method exits, which ends the
        /// subscription. Cancelling the token while WaitAsync is pending usually throws
        /// OperationCanceledException rather than returning normally.
        /// </summary>
        public async Task RefreshAssetTypeAsync(Action refresh, CancellationToken cancellationToken)
        {
            await using var connection = await GetOpenNpgsqlConnectionAsync();
            connection.Notification += (_, _) => refresh();

            await using (var command = new NpgsqlCommand("LISTEN asset_types_changed;", connection))
            {
                await command.ExecuteNonQueryAsync(cancellationToken);
            }

            while (!cancellationToken.IsCancellationRequested)
                await connection.WaitAsync(cancellationToken);
        }

        /// <summary>
        /// Follows the same listen loop as RefreshAssetTypeAsync, but on the
        /// display_configurations_changed channel.
        /// </summary>
        public async Task RefreshDisplayConfigurationAsync(Action refresh, CancellationToken cancellationToken)
        {
            await using var connection = await GetOpenNpgsqlConnectionAsync();
            connection.Notification += (_, _) => refresh();

            await using (var command = new NpgsqlCommand("LISTEN display_configurations_changed;", connection))
            {
                await command.ExecuteNonQueryAsync(cancellationToken);
            }

            while (!cancellationToken.IsCancellationRequested)
                await connection.WaitAsync(cancellationToken);
        }

        /// <summary>
        /// Follows the same listen loop as RefreshAssetTypeAsync, but on the
        /// system_configurations_changed channel.
        /// </summary>
        public async Task RefreshSystemConfigurationAsync(Action refresh, CancellationToken cancellationToken)
        {
            await using var connection = await GetOpenNpgsqlConnectionAsync();
            connection.Notification += (_, _) => refresh();

            await using (var command = new NpgsqlCommand("LISTEN system_configurations_changed;", connection))
            {
                await command.ExecuteNonQueryAsync(cancellationToken);
            }

            while (!cancellationToken.IsCancellationRequested)
                await connection.WaitAsync(cancellationToken);
        }

        /// <summary>
        /// An empty list returns before any connection is opened. Rows are matched on (vehicle_id,
        /// device_type, name), so a second property with the same triple updates the existing row
        /// instead of adding one. If ExecuteAsync throws, the transaction is disposed without
        /// CommitAsync and rolls back, so no partial batch is kept.
        /// </summary>
        public async Task BulkUpsertUiccPropertiesAsync(IList<UiccPropertyDto> properties, CancellationToken cancellationToken = default)
        {
            if (properties.Count == 0) return;

            await using var connection = await GetOpenNpgsqlConnectionAsync();
            await using var transaction = await connection.BeginTransactionAsync(cancellationToken);

            // Id is left out of the column list, so the upsert never writes a value to it.
            await new BulkUpsertBuilder<UiccPropertyDto>(connection)
                .Schema(SchemaName)
                .Table("uicc_property")
                .ExcludeColumns("Id")
                .OnConflict("vehicle_id", "device_type", "name")
                .UseTransaction(transaction)
                .ExecuteAsync(ToAsyncEnumerable(properties, cancellationToken), false, cancellationToken);

            await transaction.CommitAsync(cancellationToken);
        }

        #endregion

        #region Import Methods

        /// <summary>
        /// No transaction or cancellation token is used here, and the caller's stream is consumed
        /// once while the rows are written.
        /// </summary>
        public async Task ImportVehicleGroupsAsync(IAsyncEnumerable<VehicleGroupDto> vehicleGroups)
        {
            await using var connection = await GetOpenNpgsqlConnectionAsync();
            await new BulkInsertBuilder<VehicleGroupDto>(connection)
                .Schema(SchemaName)
                .Table("vehicle_group")
                .ExcludeColumns("id", "vehicles")
                .DirectCopy()
                .ExecuteAsync(vehicleGroups);
        }

        /// <summary>
        /// Works like ImportVehicleGroupsAsync, but also leaves config out of the inserted columns.
        /// </summary>
        public async Task ImportAssetTypesAsync(IAsyncEnumerable<AssetTypeDto> assetTypes)
        {
            await using var connection = await GetOpenNpgsqlConnectionAsync();
            await new BulkInsertBuilder<AssetTypeDto>(connection)
                .Schema(SchemaName)
                .Table("asset_type")
                .ExcludeColumns("id", "vehicles", "config")
                .DirectCopy()
                .ExecuteAsync(assetTypes);
        }

        /// <summary>
        /// This stamps every property with one shared timestamp and changes the caller's objects in
        /// place. The UTC clock value is kept, but its Kind is set to Unspecified.
        /// </summary>
        private static async IAsyncEnumerable<UiccPropertyDto> ToAsyncEnumerable(
            IList<UiccPropertyDto> properties,
            [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            var now = DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Unspecified);
            foreach (var p in properties)
            {
                // The check runs before each item is stamped, so a cancelled token stops the
                // stream without touching the remaining properties.
                cancellationToken.ThrowIfCancellationRequested();
                p.CreateDate = now;
                p.LastUpdate = now;
                yield return p;
            }
            // There is no real asynchronous work here; this await only lets the iterator be
            // declared async.
            await Task.CompletedTask;
        }

        #endregion
    }
}
