/*
 * Resolves the shared-parameter text file next to the executing assembly and loads the parameter
 * key map from that same assembly; instances come only from TryLoad.
 */
using System.IO;
using System.Reflection;

namespace PeldaTo.Entities;


public class ParameterMaster
{
    static readonly string _sharedParametersFilePath = @"Resources\BelnedexSharedParameters.txt";

    private ParameterMaster()
    {

    }

    public string SharedParameterFilePath { get; private set; }
    public ParameterKeyCollection ParameterKeyCollection { get; private set; }

    public static ParameterMaster TryLoad()
    {
        Assembly assembly = Assembly.GetExecutingAssembly();

        // The file is not opened or checked here; only the combined path is stored.
        string sharedParameterFilePath = Path.Combine(Path.GetDirectoryName(assembly.Location), _sharedParametersFilePath);

        return new ParameterMaster
        {
            SharedParameterFilePath = sharedParameterFilePath,
            ParameterKeyCollection = ParameterKeyCollection.TryLoad(assembly),
        };
    }
}
