namespace FullSerializer {
    /// <summary>
    /// The different types of serialized data that fsData may use.
    /// </summary>
    public enum fsDataType {
        /// <summary>
        /// Array is first, so a zero value means Array.
        /// </summary>
        Array, Object, Double, Int64, Boolean, String, Null
    }
}
