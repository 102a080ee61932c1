// Stand-in for Mono.Android's Android.Runtime: the binding attributes the app and the stand-in use.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef, TransferGlobalRef }

    /// <summary>Names the Java member that a bound member stands for.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }

        public string Name { get; }
    }

    /// <summary>Names the app's generated Resource class; the device reads its ids through it.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }
}
