/*
 * Runs three short demonstrations and prints each result to the console. Two integer vectors are
 * written into one memory stream by their formatters, the stream is rewound, and both are read
 * back in the order they were written. Reflection over the nested Level class then reports the
 * relation attributes it carries. Last, a receiver joins the static receivers list, two events
 * pass through FireCustomEvent, and the receiver leaves the list again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DarkTonic.MasterAudio;
using RelationsInspector.Backend.AutoBackend;
using Sirenix.Serialization;
using UnityEngine;

namespace VALVATOR.Example
{
    /// <summary>
    /// One short example of the three vendor pieces: the vector formatters, the relation
    /// attributes, and a custom event receiver.
    /// </summary>
    public static class VendorExample
    {
        /// <summary>
        /// Next is a public field and Previous is a public property, so GetMembers in Run finds
        /// both and prints one line for each.
        /// </summary>
        [AutoBackend]
        private class Level
        {
            [Relating] public Level Next;
            [Related] public Level Previous { get; set; }
        }

        private class FootstepReceiver : ICustomEventReceiver
        {
            public void CheckForIllegalCustomEvents()
            {
            }

            public void ReceiveEvent(string customEventName, Vector3 originPoint)
            {
                Console.WriteLine("Receiver got {0} at ({1}, {2}, {3})", customEventName, originPoint.x, originPoint.y, originPoint.z);
            }

            /// <summary>
            /// Only "Footstep" subscribes, so FireCustomEvent delivers that event and skips "Jump".
            /// </summary>
            public bool SubscribesToEvent(string customEventName)
            {
                return customEventName == "Footstep";
            }

            /// <summary>
            /// Adds to the shared static list without checking for a duplicate; registering twice
            /// would deliver each event twice, and Remove takes out only one entry.
            /// </summary>
            public void RegisterReceiver()
            {
                receivers.Add(this);
            }

            public void UnregisterReceiver()
            {
                receivers.Remove(this);
            }

            public IList<AudioEventGroup> GetAllEvents()
            {
                return new List<AudioEventGroup>();
            }
        }

        private static readonly List<ICustomEventReceiver> receivers = new List<ICustomEventReceiver>();

        /// <summary>
        /// In Master Audio's place: every registered receiver that subscribes to the event gets it.
        /// </summary>
        private static void FireCustomEvent(string customEventName, Vector3 originPoint)
        {
            // Walks the list directly, so a receiver that registers or unregisters inside
            // ReceiveEvent would change the list mid-enumeration and throw.
            foreach (var receiver in receivers)
            {
                if (receiver.SubscribesToEvent(customEventName))
                {
                    receiver.ReceiveEvent(customEventName, originPoint);
                }
            }
        }

        public static void Run()
        {
            var stream = new MemoryStream();
            var writer = new BinaryDataWriter(stream);
            new Vector2IntFormatter().Serialize(new Vector2Int(3, 4), writer);
            new Vector3IntFormatter().Serialize(new Vector3Int(5, 6, 7), writer);
            // Both values share one stream, so it is rewound before the Vector2Int and then the
            // Vector3Int are read back in the order they were written.
            stream.Position = 0;
            var reader = new BinaryDataReader(stream);
            var vector2 = new Vector2IntFormatter().Deserialize(reader);
            var vector3 = new Vector3IntFormatter().Deserialize(reader);
            Console.WriteLine("Vector2Int read back: ({0}, {1})", vector2.x, vector2.y);
            Console.WriteLine("Vector3Int read back: ({0}, {1}, {2})", vector3.x, vector3.y, vector3.z);

            Console.WriteLine("{0} has [AutoBackend]: {1}", typeof(Level).Name, typeof(Level).IsDefined(typeof(AutoBackendAttribute)));
            foreach (var member in typeof(Level).GetMembers())
            {
                if (member.IsDefined(typeof(RelatingAttribute)))
                {
                    Console.WriteLine("[Relating] {0}", member.Name);
                }
                if (member.IsDefined(typeof(RelatedAttribute)))
                {
                    Console.WriteLine("[Related] {0}", member.Name);
                }
            }

            // Prints one line for Footstep at (1, 0, 2) and nothing for Jump; unregistering leaves
            // the static list empty again.
            var footsteps = new FootstepReceiver();
            footsteps.RegisterReceiver();
            FireCustomEvent("Footstep", new Vector3(1, 0, 2));
            FireCustomEvent("Jump", new Vector3(0, 1, 0));
            footsteps.UnregisterReceiver();
        }
    }
}
