/*
 * Tests AssetTypeDataAccessServices against the shared database. Each test empties the data,
 * creates asset types through the service, and then checks lookup, update, bulk import, filtering
 * and paging. Results come wrapped in a Response, and the tests read warnings through IsWarning
 * and Message. The class belongs to the xUnit "database" collection, so it shares one
 * DatabaseFixture with the other database test classes and does not run in parallel with them.
 */
using Prireto.Common.Core.Model.Pagination;
using Prireto.Onboarding.DataAccess.Domain;
using Prireto.Onboarding.DataAccess.PostgreSQL.Services;

namespace Prireto.Onboarding.DataAccess.Tests;

[Collection("database")]
public class AssetTypeTests
{
    private readonly AssetTypeDataAccessServices _service;

    /// <summary>
    /// xUnit creates a new instance for every test, so RemoveAllData runs before each test and
    /// every test starts from empty tables.
    /// </summary>
    public AssetTypeTests(DatabaseFixture db)
    {
        db.Management.RemoveAllData();
        _service = new AssetTypeDataAccessServices(db.Factory);
    }

    /// <summary>
    /// Builds an asset type that is not deleted and has all four text fields set; the filter tests
    /// match against these default values.
    /// </summary>
    private static AssetTypeDto AssetType(string shortName, string concession = "North", string assetClass = "Tram", string type = "Low floor")
        => new() { ShortName = shortName, Concession = concession, Class = assetClass, Type = type };

    private async Task<AssetTypeDto> CreateAsync(AssetTypeDto assetType) => (await _service.CreateAssetTypeAsync(assetType)).Data;

    /// <summary>
    /// Returns only the short names from the first page of results, so assertions can compare
    /// ordered lists of names.
    /// </summary>
    private async Task<IEnumerable<string>> LoadAsync(AssetTypeFilter filter)
        => (await _service.LoadAssetTypesAsync(filter)).Data.Items.Select(a => a.ShortName);

    [Fact]
    public async Task CreateAssetTypeAsync_StoresItWithANewId_AndGetAssetTypeByIdAsync_FindsIt()
    {
        var created = await CreateAsync(AssetType("Flexity"));

        var found = await _service.GetAssetTypeByIdAsync(created.Id);

        Assert.True(created.Id > 0);
        Assert.False(found.IsWarning);
        Assert.Equal(("Flexity", "North"), (found.Data.ShortName, found.Data.Concession));
    }

    [Fact]
    public async Task GetAssetTypeByIdAsync_WarnsWhenMissingOrDeleted()
    {
        // The row is stored with IsDeleted set, so it exists but must be reported as missing; it
        // is the only row, so deleted.Id + 1 names no row at all.
        var deleted = await CreateAsync(new AssetTypeDto { ShortName = "Old", IsDeleted = true });

        foreach (var id in new[] { deleted.Id, deleted.Id + 1 })
        {
            var response = await _service.GetAssetTypeByIdAsync(id);
            Assert.True(response.IsWarning);
            Assert.Equal($"Asset type with ID {id} is not found.", response.Message);
        }
    }

    [Fact]
    public async Task UpdateAssetTypeAsync_CopiesTheFieldsAndSetsLastUpdate_OrWarnsWhenMissing()
    {
        var created = await CreateAsync(AssetType("Flexity"));
        var changed = AssetType("Flexity 2", "South", "Bus", "Articulated");
        changed.Id = created.Id;
        changed.FleetIds = "7,8";
        changed.MaxVehicleNo = 99;

        await _service.UpdateAssetTypeAsync(changed);
        // The id one past the only stored row matches nothing, so this call gets the not-found
        // warning.
        var missing = await _service.UpdateAssetTypeAsync(new AssetTypeDto { Id = created.Id + 1 });

        var stored = (await _service.GetAssetTypeByIdAsync(created.Id)).Data;
        Assert.Equal(("Flexity 2", "South", "Bus", "Articulated", "7,8", 99), (stored.ShortName, stored.Concession, stored.Class, stored.Type, stored.FleetIds, stored.MaxVehicleNo));
        // The input left LastUpdate null, so the stored value must come from the update, as a UTC
        // time within the last minute.
        Assert.InRange(stored.LastUpdate!.Value, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
        Assert.Equal($"Asset type with ID {created.Id + 1} is not found.", missing.Message);
    }

    [Fact]
    public async Task ImportAssetTypesAsync_CopiesTheRowsInWithNewIds()
    {
        var rows = new[] { AssetType("Flexity"), AssetType("Citaro") };
        rows[1].FleetIds = "501";

        // The rows go in as an async stream, and Data set to true reports success; the ids in the
        // input are zero and get assigned on import.
        Assert.True((await _service.ImportAssetTypesAsync(rows.ToAsyncEnumerable())).Data);

        var loaded = (await _service.LoadAssetTypesAsync()).Data.Items;
        Assert.Equal(["Flexity", "Citaro"], loaded.Select(a => a.ShortName));
        Assert.Equal("501", loaded[1].FleetIds);
        // The database assigns the ids, and they increase in the order the rows were imported.
        Assert.True(loaded[0].Id > 0 && loaded[1].Id > loaded[0].Id);
    }

    [Fact]
    public async Task LoadAssetTypesAsync_FiltersEachTextFieldCaseInsensitively()
    {
        await CreateAsync(AssetType("Flexity"));
        await CreateAsync(AssetType("Citaro", "South", "Bus", "Articulated"));

        // Each text filter matches any part of its own field regardless of case: FLEX finds
        // Flexity, and sou finds South only in Concession.
        Assert.Equal(["Flexity"], await LoadAsync(new AssetTypeFilter { Name = "FLEX" }));
        Assert.Equal(["Citaro"], await LoadAsync(new AssetTypeFilter { Concession = "sou" }));
        Assert.Equal(["Flexity"], await LoadAsync(new AssetTypeFilter { Class = "tram" }));
        Assert.Equal(["Citaro"], await LoadAsync(new AssetTypeFilter { Type = "ARTIC" }));
        // A name of only whitespace and an empty vehicle number apply no filter, so both rows come
        // back.
        Assert.Equal(["Flexity", "Citaro"], await LoadAsync(new AssetTypeFilter { Name = " ", VehicleNumber = "" }));
    }

    [Fact]
    public async Task LoadAssetTypesAsync_MatchesTheVehicleNumberByFleetIds_ElseByRange()
    {
        var fleet = AssetType("Fleet");
        fleet.FleetIds = "501, 502";
        fleet.MinVehicleNo = 100;
        fleet.MaxVehicleNo = 199;
        var range = AssetType("Range");
        range.MinVehicleNo = 100;
        range.MaxVehicleNo = 199;
        foreach (var assetType in new[] { fleet, range, AssetType("Neither") })
            await CreateAsync(assetType);

        // Fleet and Range share the range 100 to 199. The number 502 is in Fleet's list "501,
        // 502", which includes a space, so Fleet is found. The number 150 is in no list, and Fleet
        // is not returned even though its range covers 150, so the range is used only when a row
        // has no fleet ids. 50 matches only part of 501, so ids must match whole, and 50 is also
        // below every range; the result is the empty warning.
        Assert.Equal(["Fleet"], await LoadAsync(new AssetTypeFilter { VehicleNumber = "502" }));
        Assert.Equal(["Range"], await LoadAsync(new AssetTypeFilter { VehicleNumber = "150" }));
        var none = await _service.LoadAssetTypesAsync(new AssetTypeFilter { VehicleNumber = "50" });
        Assert.True(none.IsWarning);
        Assert.Equal("No asset types found.", none.Message);
        Assert.Empty(none.Data.Items);
    }

    [Fact]
    public async Task LoadAssetTypesAsync_LeavesOutDeletedRows_AndReturnsThePageAskedFor()
    {
        foreach (var assetType in new[] { AssetType("A"), new AssetTypeDto { ShortName = "Deleted", IsDeleted = true }, AssetType("B"), AssetType("C") })
            await CreateAsync(assetType);

        var firstPage = (await _service.LoadAssetTypesAsync()).Data;
        // Page 2 of size 2 skips (2 - 1) * 2 = 2 of the three live rows A, B and C and returns
        // only C. Calling with no arguments gives page 1 of size 10.
        var secondPage = (await _service.LoadAssetTypesAsync(null, new PaginationParams { PageNumber = 2, PageSize = 2 })).Data;

        // TotalCount is 3 because the deleted row is left out of the count as well as from the
        // items.
        Assert.Equal((3, 1, 10), (firstPage.TotalCount, firstPage.PageNumber, firstPage.PageSize));
        Assert.Equal(["A", "B", "C"], firstPage.Items.Select(a => a.ShortName));
        Assert.Equal(3, secondPage.TotalCount);
        Assert.Equal(["C"], secondPage.Items.Select(a => a.ShortName));
    }
}
