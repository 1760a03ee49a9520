// Stand-in for LitJson's JsonWriter and IJsonWrapper, which src/LitJson names.
// No registry serves LitJson and no member of either is called, so both are empty.
namespace LitJson
{
    /// <summary>
    /// Empty, unlike LitJson, whose JsonWriter writes JSON text.
    /// </summary>
    public class JsonWriter
    {
    }

    public interface IJsonWrapper
    {
    }
}
