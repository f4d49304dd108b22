/*
 * ScriptableObject holding SDK configuration: iOS identifiers, restore-state endpoint data, one
 * option set per build type, and an enabled switch. GetSettings loads the asset by name from a
 * Resources folder, so an asset named VALVATORSettings must exist under Resources.
 */
using UnityEngine;

namespace VALVATOR
{
    [CreateAssetMenu(fileName = "VALVATORSettings", menuName = "VALVATOR Settings")]
    public class VALVATORSettings : ScriptableObject
    {
        private const string SETTING_ASSET = "VALVATORSettings";

        [SerializeField] public iOSSettings iOS;
        [SerializeField] public RestoreStateSettings restoreState;
        /// <summary>
        /// Kept private; callers reach only the RC entry, through the build property.
        /// </summary>
        [SerializeField] private Builds builds;
        [SerializeField] private bool valvaTorEnabled;

        [System.Serializable] public struct BuildSettings
        {
            [SerializeField] public bool debugMode;
            [SerializeField] public bool developmentBackedn;
            [SerializeField] public bool logging;
            [SerializeField] public BuildType buildType;
        }
        /// <summary>
        /// Explicit values fix the integers Unity stores for this enum, so reordering the members
        /// keeps saved assets valid.
        /// </summary>
        public enum BuildType
        {
            Devel = 0,
            Prod = 1,
            RC = 2
        }

        [System.Serializable] private struct Builds
        {
            [SerializeField] public BuildSettings Devel;
            [SerializeField] public BuildSettings Prod;
            [SerializeField] public BuildSettings RC;
        }

        [System.Serializable] public struct RestoreStateSettings
        {
            [SerializeField] public string endpoint;
            [SerializeField] public string signatureMagic;
        }

        [System.Serializable] public struct iOSSettings
        {
            [SerializeField] public string appId;
            [SerializeField] public string urlShema;
        }

        /// <summary>
        /// Always returns the RC entry; the Devel and Prod entries are not read here, whatever they
        /// hold.
        /// </summary>
        public BuildSettings build { get { return builds.RC; } }

        public bool ValvaTorEnabled { get { return valvaTorEnabled; } }

        public static VALVATORSettings GetSettings()
        {
            var settings = Resources.Load<VALVATORSettings>(SETTING_ASSET);
            if (settings == null)
            {
                // VALVATORBase calls GetSettings from its constructor, so a missing asset makes
                // every such construction throw.
                throw new System.InvalidOperationException(string.Format("SDK settings not found by path {0}", SETTING_ASSET));
            }
            return settings;
        }
    }
}
