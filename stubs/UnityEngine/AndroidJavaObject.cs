// Stand-in for Unity's bridge to Java (AndroidJavaObject) and for the Unity player's message call
// from Java to C# (com.unity3d.player.UnityPlayer.UnitySendMessage). A "Java class" here is a
// stand-in class of that full name in any loaded assembly.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject
    {
        private readonly Type javaClass;

        /// <summary>
        /// Binds to the class of that full name and constructs one, as Java does.
        /// </summary>
        public AndroidJavaObject(string className)
        {
            javaClass = AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetType(className))
                .FirstOrDefault(type => type != null);
            if (javaClass == null)
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
            Activator.CreateInstance(javaClass);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Call(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Call(methodName, args);
        }

        /// <summary>
        /// Calls the public static method of that name whose parameters fit the arguments.
        /// </summary>
        private object Call(string methodName, object[] args)
        {
            var method = javaClass.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == methodName && Fits(m.GetParameters(), args));
            if (method == null)
            {
                throw new AndroidJavaException(string.Format("java.lang.NoSuchMethodError: no static method {0}.{1} for {2} arguments", javaClass.FullName, methodName, args.Length));
            }
            return method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        private static bool Fits(ParameterInfo[] parameters, object[] args)
        {
            return parameters.Length == args.Length && parameters.Zip(args, (p, a) =>
                a == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(a)).All(fits => fits);
        }
    }
}

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        private static readonly Queue<string[]> messages = new Queue<string[]>();

        /// <summary>
        /// Queued; the next frame calls methodName on the object named gameObjectName.
        /// </summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            messages.Enqueue(new[] { gameObjectName, methodName, message });
        }

        /// <summary>
        /// Runs one frame for the host: Start on new behaviours, then the messages sent before
        /// this frame began. Messages sent during the frame wait for the next one.
        /// </summary>
        public static void RunFrame()
        {
            int count = messages.Count;
            MonoBehaviour.StartNew();
            for (; count > 0; count--)
            {
                var message = messages.Dequeue();
                var target = GameObject.Find(message[0]);
                if (target == null)
                {
                    Debug.Log(string.Format("SendMessage: object {0} not found!", message[0]));
                    continue;
                }
                target.SendMessage(message[1], message[2]);
            }
        }
    }
}
