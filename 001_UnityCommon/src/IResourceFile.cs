/// <summary>
/// Contract for a resource with a settable name, an Initialize call, its data as a stream and a
/// Release call that frees what the file holds.
/// </summary>
public interface IResourceFile
{
    string Name { get; set; }
    System.IO.Stream GetStream();
    void Release();
    void Initialize(string name);
}
