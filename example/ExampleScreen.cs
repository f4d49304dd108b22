using System;
using System.Linq;
using System.Reflection;
using com.unity3d.player;
using UnityEngine;
using UnityEngine.UI;
using VALVATOR.Examples;

namespace VALVATOR.Example
{
    /// <summary>
    /// The host's part for the example screen, in the Unity player's place: builds the controls
    /// that the scene would hold, hands them to VALVATORExamples as scene loading does, runs its
    /// Start, and presses controls by name.
    /// </summary>
    public class ExampleScreen
    {
        private readonly Text logText;
        private int logRead;

        public ExampleScreen()
        {
            Application.identifier = "com.renrebex.talkingtomcandyrun";
            Application.version = "1.0.0";
            var examples = new GameObject("VALVATORExamples").AddComponent<VALVATORExamples>();
            foreach (var field in typeof(VALVATORExamples).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => f.IsDefined(typeof(SerializeField))))
            {
                field.SetValue(examples, Build(field.FieldType, field.Name));
            }
            logText = GameObject.Find("logText").GetComponent<Text>();
            // The first frame runs Start; the second delivers the native callbacks it asked for.
            UnityPlayer.RunFrame();
            UnityPlayer.RunFrame();
        }

        /// <summary>
        /// The log lines added since the last call.
        /// </summary>
        public string[] TakeNewLogLines()
        {
            var added = logText.text.Substring(logRead);
            logRead = logText.text.Length;
            return added.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Presses a Button by its field name, sets a Toggle as NAME=true or NAME=false, or
        /// presses a purchase button by the item its label shows; then runs a frame. False for a
        /// control that is not on the screen.
        /// </summary>
        public bool Press(string control)
        {
            var parts = control.Split('=');
            var target = GameObject.Find(parts[0]);
            var toggle = target == null ? null : target.GetComponent<Toggle>();
            var button = target == null ? PurchaseButton(control) : target.GetComponent<Button>();
            bool isOn;
            if (parts.Length == 2 && toggle != null && bool.TryParse(parts[1], out isOn))
            {
                toggle.isOn = isOn;
            }
            else if (parts.Length == 1 && button != null)
            {
                button.onClick.Invoke();
            }
            else
            {
                return false;
            }
            UnityPlayer.RunFrame();
            return true;
        }

        private static Button PurchaseButton(string item)
        {
            var buttons = GameObject.Find("StartPurchasingButtonsLayoutGroup").transform;
            for (int i = 0; i < buttons.childCount; i++)
            {
                var purchase = buttons.GetChild(i).gameObject;
                if (purchase.GetComponentInChildren<Text>().text.StartsWith(item + "-"))
                {
                    return purchase.GetComponentInChildren<Button>();
                }
            }
            return null;
        }

        /// <summary>
        /// A control on a GameObject named after its field, or a UI group with its controls.
        /// </summary>
        private static object Build(Type type, string name)
        {
            if (type == typeof(GameObject))
            {
                return PurchaseButtonTemplate(name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return new GameObject(name).AddComponent(type);
            }
            var group = Activator.CreateInstance(type);
            foreach (var field in type.GetFields())
            {
                field.SetValue(group, Build(field.FieldType, field.Name));
            }
            return group;
        }

        /// <summary>
        /// An inactive template left out of the layout, with a child holding a Button and a Text.
        /// </summary>
        private static GameObject PurchaseButtonTemplate(string name)
        {
            var template = new GameObject(name);
            template.AddComponent<LayoutElement>().ignoreLayout = true;
            var button = new GameObject("PurchaseButton");
            button.AddComponent<Button>();
            button.AddComponent<Text>();
            button.transform.parent = template.transform;
            template.SetActive(false);
            return template;
        }
    }
}
