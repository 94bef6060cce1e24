/*
 * Tests the whole-schema operations of OnboardingDataManagementServices against the onboarding
 * schema. One test drops the schema and recreates it. The other exports the data, empties the
 * tables and imports the files again, then checks that ids, text values, foreign keys and identity
 * counters come back.
 */
using Prireto.Onboarding.DataAccess.Domain;
using Prireto.Onboarding.DataAccess.PostgreSQL.Services;

namespace Prireto.Onboarding.DataAccess.Tests;

[Collection("database")]
public class DataManagementTests
{
    private readonly DatabaseFixture _db;

    public DataManagementTests(DatabaseFixture db)
    {
        _db = db;
        // Clears all rows before each test, because the export test must see only the rows it
        // creates.
        _db.Management.RemoveAllData();
    }

    [Fact]
    public async Task RemoveAllStructures_DropsTheSchema_AndCreateAllStructures_MakesItAnew()
    {
        _db.Management.RemoveAllStructures();
        Assert.Equal(0L, await _db.ScalarAsync("SELECT count(*) FROM pg_namespace WHERE nspname = 'onboarding'"));

        _db.Management.CreateAllStructures();

        // 18 tables and 3 distinct triggers are what the creation scripts are expected to produce;
        // if the scripts change, these numbers must change with them.
        Assert.Equal(18L, await _db.ScalarAsync("SELECT count(*) FROM pg_tables WHERE schemaname = 'onboarding'"));
        Assert.Equal(3L, await _db.ScalarAsync("SELECT count(DISTINCT trigger_name) FROM information_schema.triggers WHERE trigger_schema = 'onboarding'"));
    }

    [Fact]
    public async Task ExportAllData_RemoveAllData_ImportAllData_BringsTheSameRowsBack()
    {
        var assetTypes = new AssetTypeDataAccessServices(_db.Factory);
        var groups = new VehicleGroupDataAccessServices(_db.Factory);
        // A fixed UTC LastUpdate and a two-id FleetIds value let the test compare the values
        // exactly after the round trip.
        var assetType = (await assetTypes.CreateAssetTypeAsync(new AssetTypeDto { ShortName = "Flexity", Concession = "North", Class = "Tram", Type = "Low floor", FleetIds = "1,2", LastUpdate = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc) })).Data;
        // An empty Type checks that an empty string comes back empty and not as null.
        await assetTypes.CreateAssetTypeAsync(new AssetTypeDto { ShortName = "Citaro", Concession = "South", Class = "Bus", Type = "" });
        // A description that holds a comma and double quotes tests the CSV quoting used by export
        // and import.
        var group = (await groups.CreateVehicleGroupAsync(new VehicleGroupDto { Name = "Trams", Description = "City, \"old\" line" })).Data;
        await using (var context = _db.Factory.Create())
        {
            // The vehicle references both the asset type and the group, so the import must load
            // those tables before the vehicle table, or the foreign keys fail.
            context.Vehicles.Add(new VehicleDto { AssetTypeId = assetType.Id, VehicleGroupId = group.Id });
            await context.SaveChangesAsync();
        }
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        _db.Management.ExportAllData(dir);
        _db.Management.RemoveAllData();

        Assert.True(File.Exists(Path.Combine(dir, "vehicle.csv")));
        Assert.Equal(0L, await _db.ScalarAsync("SELECT (SELECT count(*) FROM onboarding.asset_type) + (SELECT count(*) FROM onboarding.vehicle_group) + (SELECT count(*) FROM onboarding.vehicle)"));

        _db.Management.ImportAllData(dir);

        var loaded = (await assetTypes.LoadAssetTypesAsync()).Data.Items;
        Assert.Equal(["Flexity", "Citaro"], loaded.Select(a => a.ShortName));
        Assert.Equal((assetType.Id, "1,2", assetType.LastUpdate, ""), (loaded[0].Id, loaded[0].FleetIds, loaded[0].LastUpdate, loaded[1].Type));
        Assert.Equal(group.Description, (await groups.GetVehicleGroupByIdAsync(group.Id)).Data.Description);
        await using (var context = _db.Factory.Create())
            Assert.Single(context.Vehicles, v => v.AssetTypeId == assetType.Id && v.VehicleGroupId == group.Id);
        // A new row must get an id above the imported ids, which requires the identity counter to
        // be moved forward after the import.
        Assert.True((await assetTypes.CreateAssetTypeAsync(new AssetTypeDto { ShortName = "Tango" })).Data.Id > loaded[1].Id);
    }
}
