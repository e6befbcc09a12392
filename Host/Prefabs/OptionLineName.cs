// The options window's lines named for the terminal's `click`: a video line after its option, a key line after its action.
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>On an option line prefab: once the tab has given the copy its option, names it VSync, FPSLock, ... or UpKey, SprintKey, ...</summary>
    public class OptionLineName : MonoBehaviour
    {
        static readonly PropertyInfo LineOption = typeof(OptionLine).GetProperty("Option", BindingFlags.Instance | BindingFlags.NonPublic);

        void Start()
        {
            var option = (Option)LineOption.GetValue(GetComponent<OptionLine>());
            name = option is KeyOption key ? key.action + "Key" : option.GetType().Name.Replace("Option", "");
        }
    }
}
