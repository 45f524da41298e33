/// <summary>
/// Contract for a resource with a settable name, an Initialize call, its data as a stream and a
/// Release call.
/// </summary>
public interface IResourceFile
{
    string Name { get; set; }
    System.IO.Stream GetStream();
    void Release();
    void Initialize(string name);
}
