namespace FullSerializer {
    /// <summary>
    /// The different ways that fields are serialized; either only serialize the annotated
    /// fields (OptIn), all fields (OptOut), or determine automatically which to serialize.
    /// </summary>
    public enum fsMemberSerialization {
        /// <summary>
        /// OptIn is 0, so a zero-initialised value means OptIn.
        /// </summary>
        OptIn,
        OptOut,
        Default
    }
}
