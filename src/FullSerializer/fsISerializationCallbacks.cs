using System;

namespace FullSerializer {
    /// <summary>
    /// Allows custom serializers to participate in the serialization callback process.
    /// </summary>
    public interface fsISerializationCallbacks {
        /// <summary>
        /// The hooks come in pairs around each pass. OnAfterSerialize and OnBeforeDeserialize
        /// receive the data by ref and may replace it.
        /// </summary>
        void OnBeforeSerialize(Type storageType);
        void OnAfterSerialize(Type storageType, ref fsData data);

        void OnBeforeDeserialize(Type storageType, ref fsData data);
        void OnAfterDeserialize(Type storageType);
    }
}
