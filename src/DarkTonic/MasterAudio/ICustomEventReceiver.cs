/*
 * Contract for objects that register for named custom events, receive them with an origin point,
 * and report their event groups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public interface ICustomEventReceiver
    {
        void CheckForIllegalCustomEvents();
        void ReceiveEvent(string customEventName, Vector3 originPoint);
        bool SubscribesToEvent(string customEventName);
        void RegisterReceiver();
        void UnregisterReceiver();
        IList<AudioEventGroup> GetAllEvents();
    }
}
