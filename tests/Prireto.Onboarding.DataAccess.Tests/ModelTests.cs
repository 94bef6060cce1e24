/*
 * Saves one object graph through a fresh context. The graph links a product, its vehicle, asset
 * type, configuration, group, product type and category with the seven kinds of product property,
 * plus a few stand-alone entities. It then reads the graph back in a second context with Includes,
 * to check that keys, navigations and collections survive the save.
 */
using Microsoft.EntityFrameworkCore;
using Prireto.Onboarding.DataAccess.Domain;
using Prireto.Onboarding.DataAccess.PostgreSQL.Services;

namespace Prireto.Onboarding.DataAccess.Tests;

[Collection("database")]
public class ModelTests
{
    private readonly OnboardingDataContextFactory _factory;

    public ModelTests(DatabaseFixture db)
    {
        // Empties the tables so that the SingleAsync and count checks see only the rows this test
        // writes.
        db.Management.RemoveAllData();
        _factory = db.Factory;
    }

    [Fact]
    public async Task EveryEntity_IsWrittenAndReadBackWithItsRelations()
    {
        await using (var context = _factory.Create())
        {
            // The product and the asset type's configuration share one productType object, so a
            // single row is saved, and the tracked read later returns the same instance for both.
            var productType = new ProductTypeDto { Category = new ProductCategoryDto() };
            var vehicle = new VehicleDto
            {
                AssetType = new AssetTypeDto { ShortName = "Flexity", Concession = "North", Class = "Tram", Type = "Low floor", Config = new SystemConfigurationDto { ConfigId = 7, ProductType = productType } },
                VehicleGroup = new VehicleGroupDto { Name = "Trams" }
            };
            // Adding the product also adds everything reachable through its navigations: the
            // vehicle, asset type, configuration, group, product type and property rows. The other
            // entities are added directly.
            context.AddRange(
                new ProductDto
                {
                    Vehicle = vehicle, ProductType = productType, Module = "front",
                    CamProperties = [new() { ProductTypePropertyId = 1 }], CpuProperties = [new() { ProductTypePropertyId = 2 }],
                    DemProperties = [new() { ProductTypePropertyId = 3 }], DpmProperties = [new() { ProductTypePropertyId = 4 }],
                    PoeProperties = [new() { ProductTypePropertyId = 5 }], SysProperties = [new() { ProductTypePropertyId = 6 }],
                    VcgProperties = [new() { ProductTypePropertyId = 7 }]
                },
                new ProductTypePropertyDto { ProductType = productType },
                new DisplayConfigurationDto { Vehicle = vehicle },
                new AssetEnumDto(),
                new UiccPropertyDto { VehicleId = 1, DeviceType = "modem", Name = "iccid", CreateDate = new DateTime(2026, 1, 2), LastUpdate = new DateTime(2026, 1, 3) });
            await context.SaveChangesAsync();
        }

        // A second context makes the reads come from the database rather than from the first
        // context's tracked objects.
        await using var read = _factory.Create();
        var product = await read.Products
            .Include(p => p.Vehicle!.AssetType!.Config!.ProductType!.Category)
            .Include(p => p.Vehicle!.VehicleGroup)
            .Include(p => p.ProductType!.Properties)
            .Include(p => p.CamProperties).Include(p => p.CpuProperties).Include(p => p.DemProperties).Include(p => p.DpmProperties)
            .Include(p => p.PoeProperties).Include(p => p.SysProperties).Include(p => p.VcgProperties)
            .SingleAsync();
        Assert.Equal("Flexity", product.Vehicle!.AssetType!.ShortName);
        Assert.Equal(7, product.Vehicle.AssetType.Config!.ConfigId);
        Assert.Same(product.ProductType, product.Vehicle.AssetType.Config.ProductType);
        Assert.NotNull(product.ProductType!.Category);
        Assert.Single(product.ProductType.Properties);
        Assert.Equal("Trams", product.Vehicle.VehicleGroup!.Name);
        // Listing the seven collections in a fixed order lets a single assertion check that each
        // holds exactly one row, with the ProductTypePropertyId it was given.
        var properties = new ProductPropertyDto[][]
        {
            [.. product.CamProperties], [.. product.CpuProperties], [.. product.DemProperties], [.. product.DpmProperties],
            [.. product.PoeProperties], [.. product.SysProperties], [.. product.VcgProperties]
        };
        Assert.Equal([1, 2, 3, 4, 5, 6, 7], properties.Select(p => Assert.Single(p).ProductTypePropertyId));
        // The property rows were created without a Module, so front must be filled in from the
        // product when they are saved.
        Assert.True(properties.All(p => p[0].Id > 0 && p[0].Module == "front"));
        Assert.Equal(product.VehicleId, (await read.DisplayConfigurations.Include(d => d.Vehicle).SingleAsync()).Vehicle!.Id);
        Assert.Equal(1, await read.AssetEnums.CountAsync());
        var uicc = await read.UiccProperties.SingleAsync();
        // LastUpdate is expected to keep the value that was passed in, not to be replaced during
        // the save.
        Assert.Equal(("modem", "iccid", new DateTime(2026, 1, 3)), (uicc.DeviceType, uicc.Name, uicc.LastUpdate));
    }
}
