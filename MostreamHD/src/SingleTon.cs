using System;

namespace MostreamHD
{
    /// <summary>One shared instance of T, created on first use.</summary>
    public static class SingleTon<T> where T : new()
    {
        private static readonly Lazy<T> _instance = new Lazy<T>(() => new T());

        public static T Instance => _instance.Value;
    }
}
