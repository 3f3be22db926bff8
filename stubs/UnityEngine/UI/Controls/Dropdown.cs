// Stand-in for the Unity engine: UnityEngine.UI.Dropdown, holds its options.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public void ClearOptions()
        {
            options.Clear();
        }

        /// <summary>
        /// Unity's AddOptions also refreshes the shown caption; this stub only appends.
        /// </summary>
        public void AddOptions(List<OptionData> newOptions)
        {
            options.AddRange(newOptions);
        }
    }
}
