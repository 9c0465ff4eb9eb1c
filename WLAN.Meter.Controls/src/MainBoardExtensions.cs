/*
 * Adds pause, stop, wave-file load and signal save operations to DiagramMainBoard. Pause and Stop
 * do nothing while a template switch is in progress. Otherwise they call every VSA control that
 * implements IControlAbleControl, between VsaOperating(true) and VsaOperating(false). The two file
 * operations do nothing when there is no device, and pass any non-zero device result to
 * ReportHelper.
 */
using System;
using System.Linq;
using WLAN.Meter.Common;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// 主板操作扩展方法
    /// </summary>
    public static class MainBoardExtensions
    {
        /// <summary>
        /// Pause operator
        /// </summary>
        /// <param name="mainBoard"></param>
        public static void Pause(this DiagramMainBoard mainBoard)
        { 
            // Returns during a template switch before VsaOperating is called at all.
            if(mainBoard.IsSwitchingTemplate())
            {
                return;
            }
            mainBoard.VsaOperating(true);
            // OfType skips every VSA control that does not implement IControlAbleControl.
            foreach (var data in mainBoard.VSAControls.OfType<IControlAbleControl>())
            {
                data.Pause();
            }
            mainBoard.VsaOperating(false);
        } 

        /// <summary>
        /// Stop operator
        /// </summary>
        /// <param name="mainBoard"></param>
        public static void Stop(this DiagramMainBoard mainBoard)
        { 
            if(mainBoard.IsSwitchingTemplate())
            { 
                return;
            } 
            mainBoard.VsaOperating(true); 
            foreach (var data in mainBoard.VSAControls.OfType< IControlAbleControl>())
            { 
                data.Stop();
            } 
            mainBoard.VsaOperating(false);
        }

        /// <summary>
        /// Load a wave file
        /// </summary>
        /// <param name="mainBoard"></param>
        /// <param name="fileName"></param>
        public static void SetAnalyFile(this DiagramMainBoard mainBoard, String fileName)
        {
            // With no device the call returns without reporting anything. A result of 0 from
            // AddWaveFile means success and is not reported.
            if (mainBoard.Device != null)
            {
                var result = mainBoard.Device.AddWaveFile(fileName);
                if(result!= 0)
                {
                    ReportHelper.ReportOperationResult(result);
                }
            }
        }

        /// <summary>
        /// Save the signal to file
        /// </summary>
        /// <param name="mainBoard"></param>
        /// <param name="fileName"></param>
        public static void SaveSignal(this DiagramMainBoard mainBoard, String fileName)
        {
            if (mainBoard.Device != null)
            {
                // Uses the same convention as SetAnalyFile: only a non-zero result is reported.
                var result = mainBoard.Device.DataStoreToFile(fileName);
                if (result != 0)
                {
                    ReportHelper.ReportOperationResult(result);
                }
            }
        }
    }
}
