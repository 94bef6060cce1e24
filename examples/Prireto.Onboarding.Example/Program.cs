// Does what a caller of the library does: creates the factory and the services, the schema, a vehicle group
// and two asset types, then loads the asset types with a filter and prints them.
using Microsoft.Extensions.Logging.Abstractions;
using Prireto.Common.DataAccess;
using Prireto.Common.DataAccess.Interfaces;
using Prireto.Onboarding.DataAccess.Domain;
using Prireto.Onboarding.DataAccess.PostgreSQL.Services;

// The first command-line argument, when given, replaces the built-in local connection string.
var connectionString = args.FirstOrDefault() ?? "Host=localhost;Username=onboarding;Password=onboarding;Database=onboarding";
// The factory reads its connection string through the small provider class at the end of this file
// and logs to a logger factory that discards everything.
var factory = new OnboardingDataContextFactory(new ConnectionStringProvider(connectionString), new DataContextRegistry(), NullLoggerFactory.Instance);

// Runs before any of the inserts below, so the structures they write into are created first.
new OnboardingDataManagementServices(factory, NullLoggerFactory.Instance).CreateAllStructures();

// The response wraps the stored group, and its Id is read from the response's Data.
var group = await new VehicleGroupDataAccessServices(factory).CreateVehicleGroupAsync(new VehicleGroupDto { Name = "Trams", Description = "City trams" });
Console.WriteLine($"Created vehicle group {group.Data.Id}: {group.Data.Name}");

var assetTypes = new AssetTypeDataAccessServices(factory);
// This asset type has a vehicle-number range of 100 to 199, and vehicle 150 falls inside it.
await assetTypes.CreateAssetTypeAsync(new AssetTypeDto { ShortName = "Flexity", Concession = "North", Class = "Tram", Type = "Low floor", MinVehicleNo = 100, MaxVehicleNo = 199 });
// This one lists fleet ids instead and sets no vehicle-number range.
await assetTypes.CreateAssetTypeAsync(new AssetTypeDto { ShortName = "Citaro", Concession = "South", Class = "Bus", Type = "Articulated", FleetIds = "501,502,503" });

var loaded = await assetTypes.LoadAssetTypesAsync(new AssetTypeFilter { VehicleNumber = "150" });
// The response's message is appended only when the response is flagged as a warning.
Console.WriteLine($"Asset types holding vehicle 150: {loaded.Data.TotalCount}{(loaded.IsWarning ? $" ({loaded.Message})" : "")}");
foreach (var assetType in loaded.Data.Items)
    Console.WriteLine($"  {assetType.Id}: {assetType.ShortName}, {assetType.Concession}, {assetType.Class}, vehicles {assetType.MinVehicleNo}-{assetType.MaxVehicleNo}");

/// <summary>
/// Returns the same string it was built with on every call.
/// </summary>
class ConnectionStringProvider(string connectionString) : IConnectionStringProvider
{
    public string GetConnectionString() => connectionString;
}
