/*
 * An entity that holds only an integer Id; ModelTests saves one and counts it back.
 */
namespace Prireto.Onboarding.DataAccess.Domain;

public class AssetEnumDto
{
    public int Id { get; set; }
}
