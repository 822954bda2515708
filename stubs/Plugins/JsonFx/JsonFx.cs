// Stand-in for the JsonFx plug-in: the framework only imports its namespace.
namespace JsonFx.Json { }
