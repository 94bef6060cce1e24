/*
 * Whole-schema operations: dropping or creating all structures, emptying every table, and
 * exporting or importing all data through a directory.
 */
namespace Prireto.Onboarding.DataAccess.Interfaces;

public interface IOnboardingDataManagementServices
{
    string SchemaName { get; }
    void RemoveAllStructures();
    void RemoveAllData();
    void CreateAllStructures();
    void ExportAllData(string outputDir);
    void ImportAllData(string outputDir);
}
