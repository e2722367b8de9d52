/*
 * Calls non-public instance methods through reflection with typed arguments and results. The base
 * constructor looks up the method once, by name, and stores the MethodInfo. Each subclass fixes an
 * argument count, packs its arguments into an object array in parameter order and casts the
 * returned object to Return. Because the lookup runs only at construction, a helper is meant to be
 * built once and reused for every call.
 */
using System;
using System.Reflection;

namespace CydaTor
{
    public abstract class BaseMethodHelper
    {
        /// <summary>
        /// Holds the MethodInfo found by the constructor, or null when the type has no non-public
        /// instance method with that name.
        /// </summary>
        public MethodInfo methodInfo;

        public BaseMethodHelper(Type type, string name)
        {
            methodInfo = type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }
    }

    public class MethodHelper : BaseMethodHelper
    {
        public MethodHelper(Type type, string name) : base(type, name) { }

        public void Invoke(object instance)
        {
            // Array.Empty passes a shared empty array, so no array is allocated per call; the
            // target must take no parameters.
            methodInfo.Invoke(instance, Array.Empty<object>());
        }
    }

    public class MethodHelper<Return> : BaseMethodHelper
    {
        public MethodHelper(Type type, string name) : base(type, name) { }

        public Return Invoke(object instance)
        {
            // A value-type result comes back boxed and is unboxed by this cast.
            return (Return)methodInfo.Invoke(instance, Array.Empty<object>());
        }
    }

    public class MethodHelper<Return, T1> : BaseMethodHelper
    {
        public MethodHelper(Type type, string name) : base(type, name) { }

        public Return Invoke(object instance, T1 t1)
        {
            // A new array is built on every call, so value-type arguments are boxed each time.
            return (Return)methodInfo.Invoke(instance, new object[] { t1 });
        }
    }

    public class MethodHelper<Return, T1, T2> : BaseMethodHelper
    {
        public MethodHelper(Type type, string name) : base(type, name) { }

        public Return Invoke(object instance, T1 t1, T2 t2)
        {
            return (Return)methodInfo.Invoke(instance, new object[] { t1, t2 });
        }
    }

    public class MethodHelper<Return, T1, T2, T3> : BaseMethodHelper
    {
        public MethodHelper(Type type, string name) : base(type, name) { }

        public Return Invoke(object instance, T1 t1, T2 t2, T3 t3)
        {
            return (Return)methodInfo.Invoke(instance, new object[] { t1, t2, t3 });
        }
    }

    public class MethodHelper<Return, T1, T2, T3, T4> : BaseMethodHelper
    {
        public MethodHelper(Type type, string name) : base(type, name) { }

        public Return Invoke(object instance, T1 t1, T2 t2, T3 t3, T4 t4)
        {
            return (Return)methodInfo.Invoke(instance, new object[] { t1, t2, t3, t4 });
        }
    }
}
