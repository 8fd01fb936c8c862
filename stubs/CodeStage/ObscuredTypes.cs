// Stand-in for CodeStage Anti-Cheat Toolkit (CodeStage.AntiCheat): obscured values kept plain, in a public field serialisers see.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        public int value;

        public static implicit operator ObscuredInt(int v) { return new ObscuredInt { value = v }; }
        public static implicit operator int(ObscuredInt o) { return o.value; }
        public static ObscuredInt operator ++(ObscuredInt o) { return o.value + 1; }
        public static ObscuredInt operator --(ObscuredInt o) { return o.value - 1; }
        public override string ToString() { return value.ToString(); }
    }

    [Serializable]
    public struct ObscuredFloat
    {
        public float value;

        public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat { value = v }; }
        public static implicit operator float(ObscuredFloat o) { return o.value; }
        public override string ToString() { return value.ToString(); }
    }

    [Serializable]
    public struct ObscuredBool
    {
        public bool value;

        public static implicit operator ObscuredBool(bool v) { return new ObscuredBool { value = v }; }
        public static implicit operator bool(ObscuredBool o) { return o.value; }
        public override string ToString() { return value.ToString(); }
    }

    [Serializable]
    public struct ObscuredVector3
    {
        public Vector3 value;

        public static implicit operator ObscuredVector3(Vector3 v) { return new ObscuredVector3 { value = v }; }
        /// <summary>
        /// The toolkit's ObscuredVector3 converts implicitly to Vector3; this stub has no such
        /// conversion, only multiplying by a float yields a Vector3.
        /// </summary>
        public static Vector3 operator *(ObscuredVector3 o, float d) { return o.value * d; }
        public override string ToString() { return value.ToString(); }
    }
}

namespace CodeStage.AntiCheat.Storage
{
    // src only imports this namespace (AIController); no ObscuredPrefs member is called.
    public static class ObscuredPrefs
    {
    }
}
