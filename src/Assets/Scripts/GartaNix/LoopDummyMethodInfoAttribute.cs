using System;

namespace GartaNix
{
    // Describes how a generated offline "LoopWrapperDummy" implements a wrapper member.
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public class LoopDummyMethodInfoAttribute : Attribute
    {
        public string DummyArgs { get; set; }
        public string DummyBody { get; set; }
        public string DummyReturnType { get; set; }
        public bool IsHidden { get; set; }
    }
}
