/*
 * Checks that each enum member name the screens turn into a resource key, with the endings they
 * add, resolves to a string through Selectors.GetResourceStringByName. When no resource matches,
 * the lookup returns the key itself. AssertTextsFound relies on this, treating a result equal to
 * the key as a missing text.
 */
using System;
using WLAN.Meter.Common;
using WLAN.Meter.LocalResource;
using WLAN.Meter.UnManagment;
using Xunit;

namespace WLAN.Meter.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void EveryEnumMemberTheScreensTurnIntoAKeyFindsItsText()
        {
            // WLAN.Meter.Controls reads AnalyseFailedText both as a member and as RxFailedType.AnalyseFailed plus
            // EnumResourceEndsText.
            Assert.Equal(Resource1.AnalyseFailedText,
                Selectors.GetResourceStringByName(RxFailedType.AnalyseFailed + Resource1.EnumResourceEndsText));

            // Failure reasons and error codes (VSAResult, BaseMenuWindow) take the text only;
            // combo box items (WLANTesterTheme.GetItemsFromEnumType) take the text and a tip.
            Type[] textOnly = { typeof(RxFailedType), typeof(WT_ERR_ENUM) };
            Type[] textAndTip =
            {
                typeof(ADCSampleBufferSize), typeof(AllVSAControlType), typeof(AvgTimes), typeof(BandwidthDetect),
                typeof(CaptureMode), typeof(ControlFlag), typeof(EVMCalculation), typeof(EqualizerTaps),
                typeof(FrequencySync), typeof(FrequncyFor24_20M), typeof(FrequncyFor24_40M), typeof(FrequncyFor5_20M),
                typeof(FrequncyFor5_40M), typeof(FrequncyFor5_80M), typeof(IQReversionType), typeof(IQV_AMPL_TRACK_ENUM),
                typeof(IQV_SYM_TIM_ENUM), typeof(MainBoardControlLayout), typeof(PerMeasureType), typeof(RFBandWidth),
                typeof(RepeatCount), typeof(Standard), typeof(TimeToIgnore), typeof(TriggerSource),
                typeof(TriggerTimeOut), typeof(WT_BT_DATARATE), typeof(WT_CH_EST_ENUM), typeof(WT_DC_REMOVAL_ENUM),
                typeof(WT_PH_CORR_ENUM), typeof(WT_PH_CORR_11b_ENUM), typeof(WT_PORT_ENUM),
            };
            // The expected "99Text" in the next test shows EnumResourceEndsText to be "Text", the
            // same ending the second loop pairs with "TipText".
            foreach (Type type in textOnly)
            {
                AssertTextsFound(type, Resource1.EnumResourceEndsText);
            }
            foreach (Type type in textAndTip)
            {
                AssertTextsFound(type, "Text", "TipText");
            }
        }

        [Fact]
        public void AnUnnamedErrorCodeShowsItsNameInsteadOfNothing()
        {
            // Enum.ToString gives the digits for a value with no named member, so the key is "99"
            // plus the ending, and no resource matches it.
            string name = ((WT_ERR_ENUM)99).ToString() + Resource1.EnumResourceEndsText;

            Assert.Equal("99Text", Selectors.GetResourceStringByName(name));
        }

        private static void AssertTextsFound(Type enumType, params string[] endings)
        {
            // Each declared name is tried with each ending, so a type checked for text and tip
            // needs two resources per member.
            foreach (string member in Enum.GetNames(enumType))
            {
                foreach (string ending in endings)
                {
                    // A name the resources lack comes back unchanged.
                    Assert.NotEqual(member + ending, Selectors.GetResourceStringByName(member + ending));
                }
            }
        }
    }
}
