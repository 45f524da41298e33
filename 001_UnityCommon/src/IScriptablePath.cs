/// <summary>
/// Exposes a read-only string path named for a ScriptableObject.
/// </summary>
public interface IScriptablePath
{
    string ScriptableObjectPath { get; }
}
