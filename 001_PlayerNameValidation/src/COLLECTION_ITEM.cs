/// <summary>
/// A single constant, Undefined, with value 0, which default(COLLECTION_ITEM) also yields.
/// </summary>
public enum COLLECTION_ITEM { Undefined }
