// Stands in for UnityEngine.UI.Dropdown: its options, the chosen index and the caption showing it.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField]
            private string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [Serializable]
        public class OptionDataList
        {
            [SerializeField]
            private List<OptionData> m_Options = new List<OptionData>();

            public List<OptionData> options
            {
                get { return m_Options; }
                set { m_Options = value; }
            }
        }

        [SerializeField]
        private Text m_CaptionText;

        [SerializeField]
        private OptionDataList m_Options = new OptionDataList();

        [SerializeField]
        private int m_Value;

        /// <summary>A dropdown made in the editor comes with a "Label" text child as its caption; one added here makes it.</summary>
        private void Awake()
        {
            if (m_CaptionText == null)
            {
                GameObject label = new GameObject("Label");
                label.transform.SetParent(transform, false);
                m_CaptionText = label.AddComponent<Text>();
            }
        }

        public Text captionText
        {
            get { return m_CaptionText; }
            set { m_CaptionText = value; }
        }

        public List<OptionData> options
        {
            get { return m_Options.options; }
            set { m_Options.options = value; }
        }

        /// <summary>
        /// Like Unity while playing: the same index or an empty list changes nothing; otherwise the index is
        /// clamped to the options and the caption shows the chosen one.
        /// </summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0)
                {
                    return;
                }
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                if (m_CaptionText != null)
                {
                    m_CaptionText.text = options[m_Value].text;
                }
            }
        }
    }
}
