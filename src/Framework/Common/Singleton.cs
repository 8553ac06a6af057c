/*
 * Two ways to get one shared instance. Singleton<T> creates T on the first read of Instance
 * through Activator, which allows a non-public constructor. SingletonMono keeps one component per
 * type. On the first request, or after the stored one was destroyed, it makes an object named
 * after the type under a root object named by the class's SingletonMono attribute (or Singletons),
 * and keeps that root across scene loads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Galletor.Hunter.Framework.Common
{
    /// <summary>
    /// 单例：第一次取 Instance 时创建
    /// </summary>
    public class Singleton<T> where T : class
    {
        private static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    // The true argument lets a private or protected parameterless constructor be
                    // used.
                    mInstance = (T)Activator.CreateInstance(typeof(T), true);
                }
                return mInstance;
            }
        }
    }

    /// <summary>
    /// MonoBehaviour 单例的标记：Hierarchy 为其所挂的物体名
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SingletonMonoAttribute : Attribute
    {
        public string Hierarchy { get; set; }
    }

    /// <summary>
    /// MonoBehaviour 单例：第一次取时在场景中创建（挂在 Hierarchy 名的物体下，不随场景销毁）
    /// </summary>
    public static class SingletonMono
    {
        private static readonly Dictionary<Type, MonoBehaviour> mInstances = new Dictionary<Type, MonoBehaviour>();

        public static T GetInstance<T>() where T : MonoBehaviour
        {
            MonoBehaviour instance;
            // Unity's != null is false for a destroyed component, so a destroyed singleton gets
            // replaced.
            if (mInstances.TryGetValue(typeof(T), out instance) && instance != null)
            {
                return (T)instance;
            }

            var attribute = typeof(T).GetCustomAttribute<SingletonMonoAttribute>(false);
            string hierarchy = attribute == null || string.IsNullOrEmpty(attribute.Hierarchy) ? "Singletons" : attribute.Hierarchy;
            // The leading slash limits the search to root objects; an existing root with that name
            // is reused.
            GameObject parent = GameObject.Find("/" + hierarchy) ?? new GameObject(hierarchy);
            UnityEngine.Object.DontDestroyOnLoad(parent);

            var obj = new GameObject(typeof(T).Name);
            obj.transform.SetParent(parent.transform);
            instance = obj.AddComponent<T>();
            // Overwrites the entry for a destroyed instance, if there was one.
            mInstances[typeof(T)] = instance;
            return (T)instance;
        }
    }
}
