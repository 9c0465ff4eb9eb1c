/*
 * An item showing a header and a value. Header is stored in the inherited text field and Value in
 * its own field, and each raises PropertyChanged under its own name when changed. The string
 * constructor splits "header:value" text, and CopyFrom copies both parts from another item of this
 * type.
 */
namespace WLAN.Meter.Common
{
    public class StringHeaderValueItem : ItemWithChangegAbleText
    {
        public StringHeaderValueItem()
        {
        }

        public StringHeaderValueItem(string description)
        {
            // Only the first colon separates the two parts. For example, "Mode:a:b" gives Header
            // "Mode" and Value "a:b"; with no colon, Value stays empty. A null description throws.
            string[] items = description.Split(':');

            Header = items[0];

            if (items.Length > 1)
            {
                Value = description.Substring(items[0].Length + 1, description.Length - items[0].Length - 1);
            }
        }

        public string Value
        {
            set
            {
                if (m_value != value)
                {
                    m_value = value;
                    RaisePropertyChangedEvent("Value");
                }
            }
            get
            {
                return m_value;
            }
        }
        /// <summary>
        /// Header shares m_Text with Text, so setting Header also changes Text, but only "Header"
        /// is raised.
        /// </summary>
        public string Header
        {
            set
            {
                if (m_Text != value)
                {
                    m_Text = value;
                    RaisePropertyChangedEvent("Header");
                }
            }
            get
            {
                return m_Text;
            }
        }

        private string m_value = string.Empty;

        /// <summary>
        /// Copy the value of the input ItemWithChangegAbleText into cureent.
        /// </summary>
        /// <param name="desItem">The ItemWithChangegAbleText object reference that pointing the object which value will be copied from</param>
        public override bool CopyFrom(ItemWithChangegAbleText desItem)
        {
            StringHeaderValueItem stringHeaderValueItem = desItem as StringHeaderValueItem;

            if (stringHeaderValueItem != null)
            {
                Value = stringHeaderValueItem.Value;
                Header = stringHeaderValueItem.Header;

                // Header has already set the shared text, so the base copy of Text finds an equal
                // value and raises nothing more.
                return base.CopyFrom(stringHeaderValueItem);
            }
            // A null argument or an item of another type copies nothing and returns false.
            return false;
        }
    }
}
