/*
 * Static helpers for theme resources, enum-driven combo box lists and settings lookups. Each
 * resource getter looks up a ComponentResourceKey keyed on this type plus a name in the
 * application resources. It returns null on failure and logs the exception. The enum helpers turn
 * enum values into ComboBoxItemFromEnum entries, with text and tooltip taken from localized
 * resources. The VSA helpers pick enum values by numeric range per wireless standard. Other
 * helpers read the shared run settings or search the visual tree.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Controls;

using WLAN.Meter.Logging;
using WLAN.Meter.Common;
using WLAN.Meter.LocalResource;



namespace WLAN.Meter.Controls
{
    public class WLANTesterTheme
    {
        /// <summary>
        /// FindResource throws when the key is missing. That exception is logged and null is
        /// returned. A resource of another type also gives null, through the "as" cast.
        /// </summary>
        public static Brush GetBrush(string brushName)
        {
            Object brushSource;
            try
            {
                brushSource = Application.Current.FindResource(new ComponentResourceKey(typeof(WLANTesterTheme), brushName));
                return brushSource as Brush;
            }
            catch (Exception ex)
            {
                LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
                return null;
            }
        }

        /// <summary>
        /// Follows the same lookup pattern as GetBrush. A missing key or a non-Style resource
        /// yields null.
        /// </summary>
        public static Style GetStyle(string styleName)
        {
            Object styleObj;
            try
            {
                styleObj = Application.Current.FindResource(new ComponentResourceKey(typeof(WLANTesterTheme), styleName));
                return styleObj as Style;
            }
            catch (Exception ex)
            {
                LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
                return null;
            }
        }

        /// <summary>
        /// Follows the same lookup and null-on-failure pattern, cast to DataTemplate.
        /// </summary>
        public static DataTemplate GetDataTemplate(string templateName)
        {
            Object templateObj;
            try
            {
                templateObj = Application.Current.FindResource(new ComponentResourceKey(typeof(WLANTesterTheme), templateName));
                return templateObj as DataTemplate;
            }
            catch (Exception ex)
            {
                LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
                return null;
            }
        }

        /// <summary>
        /// Follows the same lookup and null-on-failure pattern, cast to ControlTemplate.
        /// </summary>
        public static ControlTemplate GetControlTemplate(string templateName)
        {
            Object templateObj;
            try
            {
                templateObj = Application.Current.FindResource(new ComponentResourceKey(typeof(WLANTesterTheme), templateName));
                return templateObj as ControlTemplate;
            }
            catch(Exception ex)
            {
                LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the resource only if it implements IValueConverter. Otherwise it returns null.
        /// </summary>
        public static IValueConverter GetConverter(string converterKeyName)
        {
            Object converterObj;
            try
            {
                converterObj = Application.Current.FindResource(new ComponentResourceKey(typeof(WLANTesterTheme), converterKeyName));
                return converterObj as IValueConverter;
            }
            catch(Exception ex)
            {
                LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
                return null;
            }
        }

        /// <summary>
        /// A fixed-key shortcut for the "blueBrush" resource.
        /// </summary>
        public static Brush ButtonHighLightBrush()
        {
            Object brushSource;
            try
            {
                brushSource = Application.Current.FindResource(new ComponentResourceKey(typeof(WLANTesterTheme), "blueBrush"));
                return brushSource as Brush;
            }
            catch (Exception ex)
            {
                LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
                return null;
            }
        }

        /// <summary>
        /// A fixed-key shortcut for "lightBlueBrush", the same key that PGapBrushOfPN uses.
        /// </summary>
        public static Brush ListViewBrushLighter()
        {
            Object brushSource;
            try
            {
                brushSource = Application.Current.FindResource(new ComponentResourceKey(typeof(WLANTesterTheme), "lightBlueBrush"));
                return brushSource as Brush;
            }
            catch (Exception ex)
            {
                LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
                return null;
            }
        }

        /// <summary>
        /// A fixed-key shortcut for the "beigeBrush" resource.
        /// </summary>
        public static Brush ListViewBrushDarker()
        {
            Object brushSource;
            try
            {
                brushSource = Application.Current.FindResource(new ComponentResourceKey(typeof(WLANTesterTheme), "beigeBrush"));
                return brushSource as Brush;
            }
            catch (Exception ex)
            {
                LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
                return null;
            }
        }

        /// <summary>
        /// Searches the visual tree depth-first, descending into each child before trying its next
        /// sibling, and stops at the first element whose runtime type equals T exactly. Because the
        /// type test is exact, a subclass of T does not end the search.
        /// </summary>
        public static T GetChild<T>(DependencyObject obj) where T : DependencyObject
        {
            DependencyObject ret = null;
          
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                ret = VisualTreeHelper.GetChild(obj, i);
                if (null != ret && ret.GetType() == typeof(T))
                {
                    break;
                }
                else if (null != ret)
                {
                    // Recurses into this child. A match found anywhere below it ends the loop at
                    // once.
                    ret = GetChild<T>(ret);
                    if (null != ret && ret.GetType() == typeof(T))
                        break;
                }
            }
           
            return ret as T;

        }
        /// <summary>
        /// The four PN brush methods each map a PN segment to a named brush through GetBrush, so
        /// each returns null if its key is missing.
        /// </summary>
        public static Brush HeaderGapBrushOfPN()
        {
            return GetBrush("lightYellowBrush");
        }

        public static Brush IFGapBrushOfPN()
        {
            return GetBrush("orangeBrush");
        }

        public static Brush PGapBrushOfPN()
        {
            return GetBrush("lightBlueBrush");
        }

        public static Brush DataBrushOfPN()
        {
            return GetBrush("greenBrush");
        }
        /// <summary>
        /// Makes one item for every value of the enum, in the order Enum.GetValues returns. The
        /// "(int)" unboxing expects an int-based enum. For a value named X, the text comes from
        /// resource "XText" and the tooltip from "XTipText".
        /// </summary>
        public static List<ComboBoxItemFromEnum> GetItemsFromEnumType(Type enumType)
        {
            List<ComboBoxItemFromEnum> comboboxItems = new List<ComboBoxItemFromEnum>();
            ComboBoxItemFromEnum item;

            foreach (object virableOfEnum in Enum.GetValues(enumType))
            {
                item = new ComboBoxItemFromEnum();
                item.Value = (int)virableOfEnum;
                item.Text = Selectors.GetResourceStringByName(virableOfEnum.ToString() + "Text");
                item.ToolTip = Selectors.GetResourceStringByName(virableOfEnum.ToString() + "TipText");
                comboboxItems.Add(item);
            }

            return comboboxItems;
        }

        /// <summary>
        /// Keeps only values in the half-open range [startValue, endValue). For example, 100 and
        /// 200 take 100 through 199, but not 200.
        /// </summary>
        public static List<ComboBoxItemFromEnum> GetItemsFromEnumType(Type enumType, int startValue, int endValue)
        {
            List<ComboBoxItemFromEnum> comboboxItems = new List<ComboBoxItemFromEnum>();
            ComboBoxItemFromEnum item;
            int virableEnumValue = -1;

            foreach (object virableOfEnum in Enum.GetValues(enumType))
            {
                virableEnumValue = (int)virableOfEnum;
                if (virableEnumValue >= startValue && virableEnumValue < endValue)
                {
                    item = new ComboBoxItemFromEnum();
                    item.Value = (int)virableOfEnum;
                    item.Text = Selectors.GetResourceStringByName(virableOfEnum.ToString() + "Text");
                    item.ToolTip = Selectors.GetResourceStringByName(virableOfEnum.ToString() + "TipText");
                    comboboxItems.Add(item);
                }
               
            }
        

            return comboboxItems;
        }
        /// <summary>
        /// Always starts with values 0–99, then appends ranges for the standard. For a/g OFDM it
        /// adds 100–299, for b/g DSSS 200–399, for n 100–199 and 400–499, and for ac 100–199 and
        /// 500–599. Any other standard keeps only 0–99. The list follows the order of these ranges,
        /// not overall enum order.
        /// </summary>
        public static List<ComboBoxItemFromEnum> GetItemsFromVsaType(Standard standrd)
        {
            List<ComboBoxItemFromEnum> vsaTypeItem = GetItemsFromEnumType(typeof(AllVSAControlType), 0, 100);

            switch (standrd)
            { 
                case Standard.IEEE802_11_a_g_OFDM:
                    vsaTypeItem.AddRange(GetItemsFromEnumType(typeof(AllVSAControlType), 100, 300));
                    break;
                case Standard.IEEE802_11_b_g_DSSS:
                    vsaTypeItem.AddRange(GetItemsFromEnumType(typeof(AllVSAControlType), 200, 400));
                    break;
                case Standard.IEEE802_11_n:
                    vsaTypeItem.AddRange(GetItemsFromEnumType(typeof(AllVSAControlType), 100, 200));
                    vsaTypeItem.AddRange(GetItemsFromEnumType(typeof(AllVSAControlType), 400, 500));
                    break;
                 case Standard.IEEE802_11_ac:
                    vsaTypeItem.AddRange(GetItemsFromEnumType(typeof(AllVSAControlType), 100, 200));
                    vsaTypeItem.AddRange(GetItemsFromEnumType(typeof(AllVSAControlType), 500, 600));
                    break;
                case Standard.Bluetooth:
                      // Bluetooth replaces the base list rather than extending it. It keeps 0,
                      // 2–99, 301–302 and 600–604, which leaves out 1.
                      vsaTypeItem = GetItemsFromEnumType(typeof(AllVSAControlType), 0, 1);
                      vsaTypeItem.AddRange(GetItemsFromEnumType(typeof(AllVSAControlType), 2, 100));
                      vsaTypeItem.AddRange(GetItemsFromEnumType(typeof(AllVSAControlType), 301, 303));
                      vsaTypeItem.AddRange(GetItemsFromEnumType(typeof(AllVSAControlType), 600, 605));
                    break;      

            }
           
        
            return vsaTypeItem;
        }
        /// <summary>
        /// Returns matching enum values in enum order for each standard. Its ranges are not the
        /// same as GetItemsFromVsaType's: ac here adds only 500, and Bluetooth here has no 301–302.
        /// </summary>
        public static List< AllVSAControlType> GetMatchedVsaTypeIndex(Standard standard)
        {
            List<AllVSAControlType> matchedVsaTypes = new List<AllVSAControlType>();

            switch (standard)
            { 
                case Standard.IEEE802_11_a_g_OFDM:
                    foreach (object vsaType in Enum.GetValues(typeof(AllVSAControlType)))
                    {
                        // 802.11a/g OFDM takes every value below 300.
                        if ((int)vsaType < 300)
                            matchedVsaTypes.Add((AllVSAControlType)vsaType);
                    }
                    break;
                // b/g DSSS takes 0–99 and 200–399, skipping 100–199.
                case Standard.IEEE802_11_b_g_DSSS:
                    foreach (object vsaType in Enum.GetValues(typeof(AllVSAControlType)))
                    {
                        if ((int)vsaType < 100 )
                            matchedVsaTypes.Add((AllVSAControlType)vsaType);
                        else if((int)vsaType >= 200 && (int)vsaType < 400)
                            matchedVsaTypes.Add((AllVSAControlType)vsaType);
                    }
                    break;
                case Standard.IEEE802_11_n:
                    foreach (object vsaType in Enum.GetValues(typeof(AllVSAControlType)))
                    {
                        // 802.11n takes 0–199 and 400–499.
                        if ((int)vsaType < 200)
                            matchedVsaTypes.Add((AllVSAControlType)vsaType);
                        else if ((int)vsaType >= 400 && (int)vsaType < 500)
                            matchedVsaTypes.Add((AllVSAControlType)vsaType);
                    }
                    break;
                 case Standard.IEEE802_11_ac:
                    foreach (object vsaType in Enum.GetValues(typeof(AllVSAControlType)))
                    {
                        // 802.11ac takes 0–199 and the single value 500.
                        if ((int)vsaType < 200)
                            matchedVsaTypes.Add((AllVSAControlType)vsaType);
                        else if ((int)vsaType == 500)
                            matchedVsaTypes.Add((AllVSAControlType)vsaType);
                    }
                    break;
                case Standard.Bluetooth:
                    foreach (object vsaType in Enum.GetValues(typeof(AllVSAControlType)))
                    {
                        // Bluetooth takes 0–99 except 1, plus 600–604.
                        if ((int)vsaType < 100 && (int)vsaType != 1)
                            matchedVsaTypes.Add((AllVSAControlType)vsaType);
                        else if ((int)vsaType >= 600 && (int)vsaType <= 604)
                            matchedVsaTypes.Add((AllVSAControlType)vsaType);
                    }

                    break;
                // Any standard not listed above gets only values up to and including 5.
                default:
                    foreach (object vsaType in Enum.GetValues(typeof(AllVSAControlType)))
                    {
                        if ((int)vsaType <= 5)
                            matchedVsaTypes.Add((AllVSAControlType)vsaType);
                    }
                    break;
            }
           
        
            return matchedVsaTypes;
        }
        /// <summary>
        /// These three getters read the current run settings each time they are called, so any
        /// change to the settings is seen on the next call.
        /// </summary>
        public static Brush GetMainControlBackgroudBrush()
        {
            return SoftWareSetting.SoftWareRunSetting.RunSetting.MainBrush;
        }

        public static System.Windows.Media.FontFamily GetMainFontFamily()
        {
            return SoftWareSetting.SoftWareRunSetting.RunSetting.MainFontFamily;
        }

        public static bool GetMainBoardTiltleVisble()
        {
            return SoftWareSetting.SoftWareRunSetting.RunSetting.MainBoradTiltleVisible;
        }

        /// <summary>
        /// Unlike GetItemsFromEnumType, the text comes from each value's enumeration description
        /// rather than resource strings, and no tooltip is set.
        /// </summary>
        public static List<ComboBoxItemFromEnum> GetSinalTypeList(Type signalType)
        {
            List<ComboBoxItemFromEnum> signalTypeLists = new List<ComboBoxItemFromEnum>();
            ComboBoxItemFromEnum signalItem;

            foreach (object virableOfSignal in Enum.GetValues(signalType))
            {
                signalItem= new ComboBoxItemFromEnum();
                signalItem.Value = (int)virableOfSignal;
                signalItem.Text = EnumerationsHelper.GetEnumerationDescription (virableOfSignal);
                signalTypeLists.Add(signalItem);
            }
           
        
            return signalTypeLists;
        }

    
    }
}
