/*
 * Declares importer and exporter delegates, each as an internal object-typed form and a public
 * generic form.
 */
namespace LitJson
{
    internal delegate object ImporterFunc (object input);
    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);

    internal delegate void ExporterFunc (object obj, JsonWriter writer);
    public delegate void  ExporterFunc<T> (T obj, JsonWriter writer);
}
