/*
 * Converts raw measurement buffers into lists of WPF Point values for plotting. The inputs are
 * plain double or ushort arrays, byte arrays of packed doubles, interleaved pairs, and arrays of
 * interop structures. Each method validates its inputs, usually logs through LogProcess, and
 * signals failure with null or false; otherwise it maps entries to x/y with optional offsets and
 * scaling. Most methods append to caller-supplied lists without clearing them, so the caller must
 * clear a list between calls. The instance fields only feed the two instance overloads, which
 * forward to the general static overload starting at index 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static WLAN.Meter.UnManagment.StructuresDefinition;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Holds a sample interval, x and y offsets and a default fill value for the two instance
    /// overloads; every static method ignores these fields and takes all settings as arguments.
    /// </summary>
    public class MakePointsFromDataBuffer
    {
        /// <summary>
        /// Spacing used by the parameterless constructor, so sample n of a plotted range lands at x
        /// = n * 0.1 before any offset.
        /// </summary>
        public const double DefaultIntervalBetweenData = 0.1;
        /// <summary>
        /// Zero offsets send the general overload down its branch that adds nothing to x or y.
        /// </summary>
        public const double DefaultXOffest = 0;
        public const double DefaultYOffset = 0;
        private double m_xOffset;
        private double m_yOffset;
        private double m_interval;
        /// <summary>
        /// Value written over non-finite samples by the instance overloads; the parameterless
        /// constructor never sets it, so it stays at the field default of 0.
        /// </summary>
        private double m_defaultvalue;
        /// <summary>
        /// Xoffset value
        /// </summary>
        public double XOffset
        {
            set { m_xOffset = value; }
            get { return m_xOffset; }
        }
        /// <summary>
        /// Yoffset value
        /// </summary>
        public double YOffset
        {
            set { m_yOffset = value; }
            get { return m_yOffset; }
        }
        /// <summary>
        /// interval between data
        /// </summary>
        public double Interval
        {
            set { m_interval = value; }
            get { return m_interval; }
        }

        /// <summary>
        /// The replacement for NaN or infinite samples is stored back into the caller's array, not
        /// only into the plotted point.
        /// </summary>
        public double DefaultValue
        {
            set { m_defaultvalue = value; }
            get { return m_defaultvalue; }
        }

        /// <summary>
        /// Sets interval and offsets to the class constants; DefaultValue keeps the field default
        /// of 0.
        /// </summary>
        public MakePointsFromDataBuffer()
        {
            m_interval = DefaultIntervalBetweenData;
            m_xOffset = DefaultXOffest;
            m_yOffset = DefaultYOffset;
        }

        /// <summary>
        /// Stores all four settings as given, without range checks; an interval of 0 puts every
        /// point at the same x, and a negative one makes x decrease along the buffer.
        /// </summary>
        public MakePointsFromDataBuffer(double interval, double xoffset,double yoffset,double defaultValue)
        {
            m_interval = interval;
            m_xOffset = xoffset;
            m_yOffset = yoffset;
            m_defaultvalue = defaultValue;
        }
        /// <summary>
        /// Get the data points from the data buffer .
        /// </summary>
        /// <param name="dataBuffer"></param>
        /// <returns></returns>
        public List<Point> GetPointsFromBuffer(double[] dataBuffer)
        {
            return GetPointsFromBuffer(dataBuffer, 0, dataBuffer.Length, m_interval, m_xOffset, m_yOffset,m_defaultvalue);
        }

        /// <summary>
        /// Get the data points from the data buffer from indicated size
        /// </summary>
        /// <param name="dataBuffer"></param>
        /// <param name="lenToAnalyse"></param>
        /// <returns></returns>
        public List<Point> GetPointsFromBuffer(double[] dataBuffer, int lenToAnalyse)
        {
            return GetPointsFromBuffer(dataBuffer, 0, lenToAnalyse, m_interval, m_xOffset, m_yOffset,m_defaultvalue);
        }
        /// <summary>
        /// Get the data points from the data buffer from indicated size
        /// </summary>
        /// <param name="dataBuffer"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static List<Point> GetPointsFromBuffer(double[] dataBuffer,int startIndex,int length,double intervalBetweenData,double xoffset, double yoffset,double defaultValue)
        {
            // The null test sits before the Length test, so || short-circuits and a null buffer is
            // logged instead of throwing; a range such as startIndex 8 with length 3 on a
            // 10-element buffer (11 > 10) is refused.
            if (length < 0 || startIndex < 0 || dataBuffer == null || length + startIndex > dataBuffer.Length)
            {
                string msg = "the data buffer should be no less than the data needed to be analysed or the length of data should be more than 0";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return null;
            }
            List<Point> dataPoints = new List<Point>();
            // Exclusive end; every index in [startIndex, endIndex) is inside the buffer because of
            // the check above.
            int endIndex = startIndex + length;

            // The four branches compute the same formula and differ only in whether each offset is
            // added, so any change to the mapping must be made in all four.
            if (yoffset == 0 && xoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    // NaN or infinite samples are replaced before plotting, and the replacement is
                    // written into dataBuffer, so the caller's array changes and a later pass over
                    // it sees defaultValue instead of the bad sample.
                    if (DataInvalid(dataBuffer[index]))
                    {
                        dataBuffer[index] = defaultValue;
                    }
                    // x is measured from startIndex, not from the start of the array, so every
                    // plotted range begins at x = 0 plus xoffset.
                    dataPoints.Add(new Point((index - startIndex) * intervalBetweenData, dataBuffer[index]));
                }
            }
            else if (yoffset == 0 && xoffset != 0)
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    if (DataInvalid(dataBuffer[index]))
                    {
                        dataBuffer[index] = defaultValue;
                    }
                    dataPoints.Add(new Point((index - startIndex) * intervalBetweenData + xoffset, dataBuffer[index]));
                }
            }
            else if (yoffset != 0 && xoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    if (DataInvalid(dataBuffer[index]))
                    {
                        dataBuffer[index] = defaultValue;
                    }
                    dataPoints.Add(new Point((index - startIndex) * intervalBetweenData, dataBuffer[index] + yoffset));
                }
            }
            else
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    if (DataInvalid(dataBuffer[index]))
                    {
                        dataBuffer[index] = defaultValue;
                    }
                    dataPoints.Add(new Point((index - startIndex) * intervalBetweenData + xoffset, dataBuffer[index] + yoffset));
                }
            }


            return dataPoints;
        }
        /// <summary>
        /// For the picture like spec mask ,the data buffer will filted at behind 
        /// </summary>
        /// <param name="dataBuffer"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <param name="filterIndex"></param>
        /// <param name="intervalBetweenData"></param>
        /// <param name="xoffset"></param>
        /// <param name="yoffset"></param>
        /// <param name="dataPoints"></param>
        /// <returns></returns>
        public static bool GetPointsFromBuffer(double[] dataBuffer, int startIndex, int length, int filterIndex, double intervalBetweenData, double xoffset, double yoffset, List<Point> dataPoints)
        {
            // filterIndex below 1 is refused because the loop step would then be zero or negative
            // and the loop would never reach endIndex.
            if (length < 0 || startIndex < 0 || filterIndex < 1 || dataBuffer == null || length + startIndex > dataBuffer.Length)
            {
                string msg = "the data buffer should be no less than the data needed to be analysed or the length of data should be more than 0";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            // Pre-sizes the list to length / filterIndex, which rounds down: length 10 with
            // filterIndex 3 keeps indices 0, 3, 6 and 9, four points against a capacity of 3, and
            // List grows as needed. The new value always exceeds the old capacity, so it is never
            // below Count and existing points survive.
            if (dataPoints.Capacity < length/filterIndex)
            {
                dataPoints.Capacity = length / filterIndex;
            }
            int endIndex = startIndex + length;
            // The four branches share one formula and differ only in which offsets are added.
            if (xoffset == 0 && yoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index += filterIndex)
                {
                    dataPoints.Add(new Point((index - startIndex) * intervalBetweenData, dataBuffer[index]));
                }
            }
            else if (xoffset == 0 && yoffset != 0)
            {
                for (int index = startIndex; index < endIndex; index += filterIndex)
                {
                    dataPoints.Add(new Point((index - startIndex) * intervalBetweenData, dataBuffer[index] + yoffset));
                }
            }
            else if (xoffset != 0 && yoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index += filterIndex)
                {
                    dataPoints.Add(new Point((index - startIndex) * intervalBetweenData + xoffset, dataBuffer[index]));
                }
            }
            else
            {
                for (int index = startIndex; index < endIndex; index += filterIndex)
                {
                    dataPoints.Add(new Point((index - startIndex) * intervalBetweenData + xoffset, dataBuffer[index] + yoffset));
                }
            }

            return true;
        }
        /// <summary>
        /// Get the data Point collection from data buffer 
        /// </summary>
        /// <param name="dataBuffer"></param>
        /// <param name="startIndex">start analyse index </param>
        /// <param name="length"> number to analyse</param>
        /// <param name="intervalBetweenData">the period between data, keep the data aligned with time</param>
        /// <param name="xoffset">the x offset, for bias the data</param>
        /// <param name="yoffset">the y offset, for blias the data</param>
        /// <returns></returns>
        public static List<Point> GetPointsFromBuffer(ushort[] dataBuffer, int startIndex, int length, double intervalBetweenData, double xoffset, double yoffset)
        {
            if (length < 0 || startIndex < 0 || dataBuffer == null || length + startIndex > dataBuffer.Length)
            {
                string msg = "the data buffer should be no less than the data needed to be analysed or the length of data should be more than 0";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return null;
            }
            List<Point> dataPoints = new List<Point>();
            int endIndex = startIndex + length;
            if (xoffset == 0 && yoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    // The ushort value converts implicitly to double for the Point constructor;
                    // with yoffset the addition is done in double, so no 16-bit overflow occurs.
                    dataPoints.Add(new Point((index - startIndex) * intervalBetweenData, dataBuffer[index]));
                }
            }
            else if (xoffset == 0 && yoffset != 0)
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    dataPoints.Add(new Point((index - startIndex) * intervalBetweenData, dataBuffer[index] + yoffset));
                }
            }
            else if (xoffset != 0 && yoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    dataPoints.Add(new Point((index - startIndex) * intervalBetweenData + xoffset, dataBuffer[index]));
                }
            }
            else
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    dataPoints.Add(new Point((index - startIndex) * intervalBetweenData + xoffset, dataBuffer[index] + yoffset));
                }
            }


            return dataPoints;
        }
        /// <summary>
        /// Get the data points from the Power Noise buffer
        /// </summary>
        /// <param name="dataBuffer"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <param name="frq"></param>
        /// <param name="xoffset"></param>
        /// <param name="yoffset"></param>
        /// <returns></returns>
        public static List<List<Point>> GetPointsFromPNBuffer(byte[] dataBuffer, int startIndex, int length, double frq, double xoffset, double yoffset)
        {
            // Besides the range, a negative frq is refused because it sets the spacing between
            // records.
            if (startIndex < 0 || frq < 0 || dataBuffer == null || length + startIndex > dataBuffer.Length)
            {
                string msg = "the data buffer should be no less than the data needed to be analysed or the length of data should be more than 0";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return null;
            }
            // Period of one record on the x axis; frq = 2 gives 0.5 per record.
            double intervalBetweenData = 1 / frq;
            List<List<Point>> dataPoints = new List<List<Point>>();
            List<Point> iPoints = new List<Point>();
            List<Point> qPoints = new List<Point>();
            // Subtracting 15 lets the loop start a record only when all 16 of its bytes lie inside
            // the range: with startIndex 0 and length 40, endIndex is 25, records start at 0 and
            // 16, and the trailing 8 bytes are ignored.
            int endIndex = startIndex + length - 15;
            double xValue;
            double iValue;
            double qValue;
            if (xoffset == 0 && yoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index += 16)
                {
                    // index - startIndex is always a multiple of 16 here, so the integer division
                    // gives the exact record number before the multiply; record 3 with frq 2 lands
                    // at x = 1.5.
                    xValue = (index - startIndex) / 16 * intervalBetweenData;
                    iValue = BitConverter.ToDouble(dataBuffer, index);
                    qValue = BitConverter.ToDouble(dataBuffer, index + 8);
                    iPoints.Add(new Point(xValue, iValue));
                    qPoints.Add(new Point(xValue, qValue));
                }
            }
            else if (xoffset == 0 && yoffset != 0)
            {
                for (int index = startIndex; index < endIndex; index += 16)
                {
                    xValue = (index - startIndex) / 16 * intervalBetweenData;
                    iValue = BitConverter.ToDouble(dataBuffer, index) + yoffset;
                    qValue = BitConverter.ToDouble(dataBuffer, index + 8) + yoffset;
                    iPoints.Add(new Point(xValue, iValue));
                    qPoints.Add(new Point(xValue, qValue));
                }
            }
            else if (xoffset != 0 && yoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index += 16)
                {
                    xValue = (index - startIndex) / 16 * intervalBetweenData + xoffset;
                    iValue = BitConverter.ToDouble(dataBuffer, index);
                    qValue = BitConverter.ToDouble(dataBuffer, index + 8);
                    iPoints.Add(new Point(xValue, iValue));
                    qPoints.Add(new Point(xValue, qValue));
                }
            }
            else
            {
                for (int index = startIndex; index < endIndex; index += 16)
                {
                    xValue = (index - startIndex) / 16 * intervalBetweenData + xoffset;
                    iValue = BitConverter.ToDouble(dataBuffer, index) + yoffset;
                    qValue = BitConverter.ToDouble(dataBuffer, index + 8) + yoffset;
                    iPoints.Add(new Point(xValue, iValue));
                    qPoints.Add(new Point(xValue, qValue));
                }
            }
            dataPoints.Add(iPoints);
            dataPoints.Add(qPoints);
            return dataPoints;
        }
        /// <summary>
        /// Get the spectral mask point
        /// </summary>
        /// <param name="maskBuffer"></param>
        /// <param name="xoffset"></param>
        /// <param name="yoffset"></param>
        /// <param name="maskPoints"></param>
        /// <returns></returns>
        public static bool GetPointsFromSpectralMask(double[] maskBuffer, int vailBufferLength, double xoffset, double yoffset, List<Point> maskPoints)
        {
            if (maskBuffer == null)
            {
                string msg = "the data buffer should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            // Stopping at vailBufferLength - 1 keeps i + 1 inside the valid length and drops a
            // trailing unpaired entry: length 5 gives pairs at 0 and 2 and skips index 4. A length
            // of 0 or 1 yields no points.
            int toanalyse = vailBufferLength -1;
            if (xoffset == 0 && yoffset == 0)
            {
                for (int i = 0; i < toanalyse; i += 2)
                {
                    // Example: the pair (5000000, -30) plots at (5, -30).
                    maskPoints.Add(new Point(maskBuffer[i] / 1000000.0, maskBuffer[i + 1]));
                }
            }
            else if (xoffset == 0 && yoffset != 0)
            {
                for (int i = 0; i < toanalyse; i += 2)
                {
                    maskPoints.Add(new Point(maskBuffer[i]/1000000.0, maskBuffer[i + 1] + yoffset));
                }
            }
            else if (xoffset != 0 && yoffset == 0)
            {
                for (int i = 0; i < toanalyse; i += 2)
                {
                    // xoffset is added after the division here, so it is in the scaled unit;
                    // GetPointsFromSpectralBuffer instead divides after adding it.
                    maskPoints.Add(new Point(maskBuffer[i] / 1000000.0 + xoffset, maskBuffer[i + 1]));
                }
            }
            else
            {
                for (int i = 0; i < toanalyse; i += 2)
                {
                    maskPoints.Add(new Point(maskBuffer[i] / 1000000.0 + xoffset, maskBuffer[i + 1] + yoffset));
                }
            }
            return true;
        }
        /// <summary>
        /// Get the spectral point buffer 
        /// </summary>
        /// <param name="dataBuffer"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <param name="intervalBetweenData"></param>
        /// <param name="xoffset"></param>
        /// <param name="yoffset"></param>
        /// <param name="pointList"></param>
        /// <returns></returns>
        public static bool GetPointsFromSpectralBuffer(double[] dataBuffer, int startIndex, int length, double intervalBetweenData, double xoffset, double yoffset, List<Point> pointList)
        {
            if (length < 0 || startIndex < 0 || dataBuffer == null || length + startIndex > dataBuffer.Length)
            {
                string msg = "the data buffer should be no less than the data needed to be analysed or the length of data should be more than 0";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            // Capacity is only raised, so points already in the list are kept and the loop does
            // not reallocate.
            if (pointList.Capacity < length)
            {
                pointList.Capacity = length;
            }
            int endIndex = startIndex + length;
            if (xoffset == 0 && yoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    pointList.Add(new Point((index - startIndex) * intervalBetweenData/1000000.0,dataBuffer[index]));
                }
            }
            else if (xoffset == 0 && yoffset != 0)
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    pointList.Add(new Point((index - startIndex) * intervalBetweenData / 1000000.0, dataBuffer[index] + yoffset));
                }
            }
            else if (xoffset != 0 && yoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    // xoffset sits inside the division here, so it must be in the same unit as
                    // intervalBetweenData: xoffset 2000000 shifts the trace by 2.0 on the plot.
                    pointList.Add(new Point(((index - startIndex) * intervalBetweenData + xoffset)/1000000.0, dataBuffer[index]));
                }
            }
            else
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    pointList.Add(new Point(((index - startIndex) * intervalBetweenData + xoffset) / 1000000.0, dataBuffer[index] + yoffset));
                }
            }
            return true;
        }
        /// <summary>
        /// Get the dB point from the data bufer 
        /// </summary>
        /// <param name="dataBuffer"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <param name="intervalBetweenData"></param>
        /// <param name="xoffset"></param>
        /// <param name="yoffset"></param>
        /// <param name="defaultValue"></param>
        /// <param name="pointList"></param>
        /// <returns></returns>
        public static bool GetDBPointsFromBuffer(double[] dataBuffer, int startIndex, int length, double intervalBetweenData, double xoffset, double yoffset, double defaultValue, List<Point> pointList)
        {
            if (length < 0 || startIndex < 0 || dataBuffer == null || pointList == null || length + startIndex > dataBuffer.Length)
            {
                string msg = "the data buffer should be no less than the data needed to be analysed or the length of data should be more than 0";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            if (pointList.Capacity < length)
            {
                pointList.Capacity = length;
            }
            int endIndex = startIndex + length;

            if (xoffset == 0 && yoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    // Non-finite, zero and negative samples are overwritten in dataBuffer with
                    // defaultValue before the logarithm, so the caller's array changes. The y
                    // value is finite only when defaultValue is positive; a default of 0 makes
                    // Math.Log10 return negative infinity.
                    if (DataInvalid(dataBuffer[index]) || dataBuffer[index] <=0)
                    {
                        dataBuffer[index] = defaultValue;
                    }
                    pointList.Add(new Point((index - startIndex) * intervalBetweenData, Math.Log10(dataBuffer[index])));
                }
            }
            else if (xoffset == 0 && yoffset != 0)
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    if (DataInvalid(dataBuffer[index]) || dataBuffer[index] <= 0)
                    {
                        dataBuffer[index] = defaultValue;
                    }
                    // yoffset is added before taking the logarithm, not to its result: sample 90
                    // with yoffset 10 gives log10(100) = 2.
                    pointList.Add(new Point((index - startIndex) * intervalBetweenData, Math.Log10(dataBuffer[index] + yoffset)));
                }
            }
            else if (xoffset != 0 && yoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    if (DataInvalid(dataBuffer[index]) || dataBuffer[index] <= 0)
                    {
                        dataBuffer[index] = defaultValue;
                    }
                    // Here only x is shifted; the logarithm takes the stored or replaced sample
                    // directly.
                    pointList.Add(new Point((index - startIndex) * intervalBetweenData + xoffset, Math.Log10(dataBuffer[index])));
                }
            }
            else
            {
                for (int index = startIndex; index < endIndex; index++)
                {
                    if (DataInvalid(dataBuffer[index]) || dataBuffer[index] <= 0)
                    {
                        dataBuffer[index] = defaultValue;
                    }
                    pointList.Add(new Point((index - startIndex) * intervalBetweenData + xoffset, Math.Log10(dataBuffer[index] + yoffset)));
                }
            }
            return true;
        }
        /// <summary>
        /// Get the Point from the captured buffer
        /// </summary>
        /// <param name="dataBuffer"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <param name="frq"></param>
        /// <param name="xoffset"></param>
        /// <param name="yoffset"></param>
        /// <param name="iPoints"></param>
        /// <param name="qPoints"></param>
        /// <returns></returns>
        public static bool GetPointsFromCapturedBuffer(double[] dataBuffer, int startIndex, int length, double frq, double xoffset, double yoffset, List<Point> iPoints, List<Point> qPoints)
        {
            if (startIndex < 0 || dataBuffer == null || length + startIndex > dataBuffer.Length)
            {
                string msg = "the data buffer should be no less than the data needed to be analysed or the length of data should be more than 0";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            // Half a period per array slot: the loop moves two slots per pair, so pair k sits at x
            // = 2k / (2 frq) = k / frq. With frq 1000000, the pair at offset 4 (k = 2) plots at x
            // = 0.000002.
            double intervalBetweenData = 1 / frq / 2.0;
            int endIndex = startIndex + length -1;
            double xValue;
            double iValue;
            double qValue;
            // One point per pair; integer division matches the loop count, e.g. length 5 gives
            // pairs at offsets 0 and 2 and a capacity of 2.
            int capacity = length / 2;
            if (iPoints.Capacity < capacity)
            {
                iPoints.Capacity = capacity;
            }
            if (qPoints.Capacity < capacity)
            {
                qPoints.Capacity = capacity;
            }
            if (xoffset == 0 && yoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index += 2)
                {
                    xValue = (index - startIndex) * intervalBetweenData;
                    iValue = dataBuffer[index];
                    qValue = dataBuffer[index + 1];
                    iPoints.Add(new Point(xValue, iValue));
                    qPoints.Add(new Point(xValue, qValue));
                }
            }
            else if (xoffset == 0 && yoffset != 0)
            {
                for (int index = startIndex; index < endIndex; index += 2)
                {
                    xValue = (index - startIndex) * intervalBetweenData;
                    iValue = dataBuffer[index] + yoffset;
                    qValue = dataBuffer[index + 1] + yoffset;
                    iPoints.Add(new Point(xValue, iValue));
                    qPoints.Add(new Point(xValue, qValue));
                }
            }
            else if (xoffset != 0 && yoffset == 0)
            {
                for (int index = startIndex; index < endIndex; index += 2)
                {
                    xValue = (index - startIndex) * intervalBetweenData + xoffset;
                    iValue = dataBuffer[index];
                    qValue = dataBuffer[index + 1];
                    iPoints.Add(new Point(xValue, iValue));
                    qPoints.Add(new Point(xValue, qValue));
                }
            }
            else
            {
                for (int index = startIndex; index < endIndex; index += 2)
                {
                    xValue = (index - startIndex) * intervalBetweenData + xoffset;
                    iValue = dataBuffer[index] + yoffset;
                    qValue = dataBuffer[index + 1] + yoffset;
                    iPoints.Add(new Point(xValue, iValue));
                    qPoints.Add(new Point(xValue, qValue));
                }
            }
            return true;
        }

        /// <summary>
        /// Reads dataBuffer as (real, imaginary) pairs within its first vaildBufferLength entries
        /// and appends each pair as a point with no offset or scaling. A trailing unpaired entry is
        /// dropped as in GetPointsFromSpectralMask. Only a null buffer is rejected.
        /// </summary>
        public static bool GetPointsForSymbolConst(double[] dataBuffer, int vaildBufferLength,List<Point> dataPoints)
        {
            if (dataBuffer == null)
            {
                string msg = "the Symbol Const reference data buffer should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            int toanalyse = vaildBufferLength - 1;
             for (int i = 0; i < toanalyse; i += 2)
             {
                 dataPoints.Add(new Point(dataBuffer[i], dataBuffer[i + 1]));
             }
            return true;
        }
        /// <summary>
        /// Walks the first validPointsCount structures and skips any whose validflag is 0. The rest
        /// are sorted by pilotflag, nonzero to pilotPoints and zero to dataPoints, each plotted as
        /// (point.Real, point.Imag). validPointsCount is not compared with the array length, so it
        /// must not exceed it.
        /// </summary>
        public static bool GetPointsForSymbolConst(stEVMPoint[] signalPoints, int validPointsCount,List<Point> dataPoints,List<Point> pilotPoints)
        {
            if (signalPoints == null)
            {
                string msg = "the Symbol Const data buffer should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            for (int i = 0; i < validPointsCount; i++)
            {
                // Entries flagged invalid are dropped entirely and reach neither list.
                if (signalPoints[i].validflag == 0)
                {
                    continue;
                }
                if (signalPoints[i].pilotflag != 0)
                {
                    pilotPoints.Add(new Point(signalPoints[i].point.Real, signalPoints[i].point.Imag));
                }
                else
                {
                    dataPoints.Add(new Point(signalPoints[i].point.Real, signalPoints[i].point.Imag));
                }
            }
            return true;
        }
        /// <summary>
        /// Uses the same walk as the stEVMPoint overload, but the split depends on header: a header
        /// of 0 sends the point to dataPoints and any other value to pilotPoints.
        /// </summary>
        public static bool GetPointsForSymbolConst(st11B_EVMPoint[] signalPoints, int validPointsCount, List<Point> dataPoints, List<Point> pilotPoints)
        {
            if (signalPoints == null)
            {
                string msg = "the Symbol Const data buffer should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            for (int i = 0; i < validPointsCount; i++)
            {
                if (signalPoints[i].validflag == 0)
                {
                    continue;
                }
                if (signalPoints[i].header == 0)
                {
                    dataPoints.Add(new Point(signalPoints[i].point.Real, signalPoints[i].point.Imag));
                }
                else
                {
                    pilotPoints.Add(new Point(signalPoints[i].point.Real, signalPoints[i].point.Imag));
                }
            }
            return true;
        }
        /// <summary>
        /// Treats the buffer as (x, y) pairs and appends one point per pair, adding xoffset to x
        /// and yoffset to y with no scaling; vailBufferLength bounds the pairs read, as in
        /// GetPointsFromSpectralMask.
        /// </summary>
        public static bool GetPointsFromComplexBuffer(double[] complexBuffer, int vailBufferLength, double xoffset, double yoffset, List<Point> dataPoints)
        {
            if (complexBuffer == null)
            {
                string msg = "the data buffer should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            int toanalyse = vailBufferLength - 1;
            if (xoffset == 0 && yoffset == 0)
            {
                for (int i = 0; i < toanalyse; i += 2)
                {
                    dataPoints.Add(new Point(complexBuffer[i], complexBuffer[i + 1]));
                }
            }
            else if (xoffset == 0 && yoffset != 0)
            {
                for (int i = 0; i < toanalyse; i += 2)
                {
                    dataPoints.Add(new Point(complexBuffer[i], complexBuffer[i + 1] + yoffset));
                }
            }
            else if (xoffset != 0 && yoffset == 0)
            {
                for (int i = 0; i < toanalyse; i += 2)
                {
                    dataPoints.Add(new Point(complexBuffer[i] + xoffset, complexBuffer[i + 1]));
                }
            }
            else
            {
                for (int i = 0; i < toanalyse; i += 2)
                {
                    dataPoints.Add(new Point(complexBuffer[i] + xoffset, complexBuffer[i + 1] + yoffset));
                }
            }
            return true;
        }
        /// <summary>
        /// Uses the same pairing as GetPointsFromComplexBuffer, but y is multiplied by 100 before
        /// yoffset is added: the pair (3, 0.25) with yoffset 5 plots at (3, 30).
        /// </summary>
        public static bool GetPointsFromComplexBufferForRamp(double[] complexBuffer, int vailBufferLength, double xoffset, double yoffset, List<Point> dataPoints)
        {
            if (complexBuffer == null)
            {
                string msg = "the data buffer should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            int toanalyse = vailBufferLength - 1;
            if (xoffset == 0 && yoffset == 0)
            {
                for (int i = 0; i < toanalyse; i += 2)
                {
                    dataPoints.Add(new Point(complexBuffer[i], complexBuffer[i + 1] * 100));
                }
            }
            else if (xoffset == 0 && yoffset != 0)
            {
                for (int i = 0; i < toanalyse; i += 2)
                {
                    dataPoints.Add(new Point(complexBuffer[i], complexBuffer[i + 1] * 100 + yoffset));
                }
            }
            else if (xoffset != 0 && yoffset == 0)
            {
                for (int i = 0; i < toanalyse; i += 2)
                {
                    dataPoints.Add(new Point(complexBuffer[i] + xoffset, complexBuffer[i + 1] * 100));
                }
            }
            else
            {
                for (int i = 0; i < toanalyse; i += 2)
                {
                    dataPoints.Add(new Point(complexBuffer[i] + xoffset, complexBuffer[i + 1] * 100 + yoffset));
                }
            }
            return true;
        }

        /// <summary>
        /// Get the Eye diagram points 
        /// </summary>
        /// <param name="eyeSignal"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <param name="eyePointsList"></param>
        /// <returns></returns>
        public static bool GetPointsForEyeDiagram(st11B_eye[] eyeSignal, int startIndex, int length,List<List<Point>> eyePointsList)
        {
            if (eyeSignal == null || startIndex < 0 || length < 0 || startIndex + length > eyeSignal.Length || eyePointsList == null)
            {
                return false;
            }
            // Every trace list is checked first because the loop below may index any of them.
            foreach (List<Point> l in eyePointsList)
            {
                if (l == null)
                {
                    return false;
                }
            }
            int dataEndIndex = startIndex + length;
            int counter = 0;
            int maxCounter = eyePointsList.Count;
            int sChip = eyeSignal[startIndex].chip;
            int index = startIndex;
            // Finds the first sample whose chip number is even and whose Ix is positive; tracing
            // starts there. If no such sample exists, nothing is drawn and true is returned.
            for (; index < dataEndIndex; index++)
            {
                if ((eyeSignal[index].chip & 1) == 0 && eyeSignal[index].Ix > 0)
                {
                    break;
                }
            }
            if (index >= dataEndIndex)
            {
                return true;
            }
            // On the first pass of the loop below sChip equals lastChip, so no boundary is
            // detected there and index - 1 is read only after index has moved past the start
            // sample.
            int lastChip = eyeSignal[index].chip;
            counter = 0;
            for (; index < dataEndIndex; index++)
            {
                sChip = eyeSignal[index].chip;
                double Ix = eyeSignal[index].Ix;
                double Qx = eyeSignal[index].Qx;
                // Only even-chip samples can open a new trace and have their x shifted; odd-chip
                // samples are plotted at their raw Ix and Qx.
                if ((sChip & 1) == 0)
                {
                    if (Ix > 0 && lastChip != sChip)
                    {
                        // The interpolated point closes the current trace at x = 1/11, unless the
                        // previous Ix is within 0.0001 of zero.
                        if (Math.Abs(eyeSignal[index - 1].Ix) > 0.0001)
                        {
                            double y = eyeSignal[index - 1].Iy + -eyeSignal[index - 1].Ix * (eyeSignal[index].Iy - eyeSignal[index - 1].Iy) / (eyeSignal[index].Ix - eyeSignal[index - 1].Ix);
                            double qy = eyeSignal[index - 1].Qy + -eyeSignal[index - 1].Ix * (eyeSignal[index].Qy - eyeSignal[index - 1].Qy) / (eyeSignal[index].Qx - eyeSignal[index - 1].Qx);
                            eyePointsList[counter].Add(new Point(1.0 / 11, y));
                            eyePointsList[counter + 1].Add(new Point(1.0 / 11, qy));
                        }
                        lastChip = sChip;
                        // Move to the next I/Q pair; once counter reaches the list count no trace
                        // is left, and the loop stops with the rest of the range unplotted.
                        counter += 2;
                        if (counter >= maxCounter)
                        {
                            break;
                        }
                        // The same interpolated values open the new trace at x = -1/11, so
                        // adjacent traces meet across the boundary; this is skipped when the
                        // current Ix is within 0.0001 of zero.
                        if (Math.Abs(eyeSignal[index].Ix + 0) > 0.0001)
                        {
                            double y = eyeSignal[index - 1].Iy + -eyeSignal[index - 1].Ix * (eyeSignal[index].Iy - eyeSignal[index - 1].Iy) / (eyeSignal[index].Ix - eyeSignal[index - 1].Ix);
                            double qy = eyeSignal[index - 1].Qy + -eyeSignal[index - 1].Ix * (eyeSignal[index].Qy - eyeSignal[index - 1].Qy) / (eyeSignal[index].Qx - eyeSignal[index - 1].Qx);
                            eyePointsList[counter].Add(new Point(-1.0 / 11, y));
                            eyePointsList[counter + 1].Add(new Point(-1.0 / 11, qy));
                        }
                    }
                    if (Ix > 0)
                    {
                        Ix -= 1.0 / 11;
                        Qx = Ix;
                    }
                    else
                    {
                        Ix += 1.0 / 11;
                        Qx = Ix;
                    }
                }
                // Every sample from the start sample onward, boundary or not, is added to the
                // current pair of traces.
                eyePointsList[counter].Add(new Point(Ix, eyeSignal[index].Iy));
                eyePointsList[counter + 1].Add(new Point(Qx, eyeSignal[index].Qy));
            }
            return true;
        }

        /// <summary>
        /// Appends one point per valid structure in [startIndex, startIndex + length): evm_percent
        /// to dataPoints and avgData at the same index to avgPoints. x is the absolute array index,
        /// not the offset from startIndex, so a range starting at 100 plots from x = 100. avgData
        /// is indexed with the same i, so it must reach at least startIndex + length. Bad arguments
        /// return false without logging.
        /// </summary>
        public static bool GetPointsForEvmVsTime(st11B_EVMPoint[] signalPoints, int startIndex, int length, double[] avgData, List<Point> dataPoints, List<Point> avgPoints)
        {
            if (signalPoints == null || startIndex < 0 || length < 0 || startIndex + length > signalPoints.Length || avgData == null || dataPoints == null || avgPoints == null)
            {
                return false;
            }
            int endIndex = startIndex+ length;
            for (int i = startIndex; i < endIndex; i++)
            {
                if (signalPoints[i].validflag == 0)
                {
                    continue;
                }
                dataPoints.Add(new Point(i, signalPoints[i].evm_percent));
                avgPoints.Add(new Point(i, avgData[i]));
            }
            return true;
        }

        /// <summary>
        /// Plots EVM against carrier number from the first signalPointsCount points and the first
        /// channelCount per-channel averages. Each valid point becomes (channel, evm_percent), goes
        /// to pilotPoints or dataPoints by pilotflag, and is also recorded in the carrierPointsDic
        /// entry for its channel. The dictionary must already hold every channel that appears,
        /// because the Dictionary indexer throws KeyNotFoundException for a missing key.
        /// </summary>
        public static bool GetPointsForEvmCarrier(stEVMPoint[] signalPoints, int signalPointsCount, stEVMChannel[] channelEvm, int channelCount, Dictionary<int, EvmVsCarrier.Carrier> carrierPointsDic, List<Point> dataPoints, List<Point> pilotPoints, List<Point> avgPoints1, List<Point> avgPoints2)
        {
            if (signalPoints == null || channelEvm == null || carrierPointsDic == null)
            {
                string msg = "the evm data buffer should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            Point po;
            for (int i = 0; i < signalPointsCount; i++)
            {
                if (signalPoints[i].validflag == 0)
                {
                    continue;
                }
                // Valid is only set here, never cleared, so entries for channels without valid
                // points keep whatever value they already had.
                carrierPointsDic[signalPoints[i].channel].Valid = true;
                po = new Point(signalPoints[i].channel, signalPoints[i].evm_percent);
                if (signalPoints[i].pilotflag != 0)
                {
                    pilotPoints.Add(po);
                    // IsPilot is overwritten by each point on the channel, so the last valid point
                    // for that channel decides it.
                    carrierPointsDic[signalPoints[i].channel].IsPilot = true;
                }
                else
                {
                    dataPoints.Add(po);
                    carrierPointsDic[signalPoints[i].channel].IsPilot = false;
                }
                // Point is a struct, so the flat list and the per-carrier list each hold their own
                // copy of po.
                carrierPointsDic[signalPoints[i].channel].Points.Add(po);
            }
            for (int i = 0; i < channelCount; i++)
            {
                if (channelEvm[i].validflag == 0)
                {
                    continue;
                }
                // Averages are split by the sign of the channel number: channels above 0 go to
                // avgPoints2, while channel 0 and negative channels go to avgPoints1.
                if (channelEvm[i].channel > 0)
                {
                    avgPoints2.Add(new Point(channelEvm[i].channel, channelEvm[i].evm_percent));
                }
                else
                {
                    avgPoints1.Add(new Point(channelEvm[i].channel, channelEvm[i].evm_percent));
                }
            }
            return true;
        }

        /// <summary>
        /// Plots EVM against symbol number. Valid points become (symbol, evm_percent) and go to
        /// pilotList or dataList by pilotflag. Either way they are also added to the DataPoints of
        /// the symbolPointsDic entry for their symbol, which must exist for every symbol that
        /// appears. Each valid per-symbol average is then appended to avgPoint.
        /// </summary>
        public static bool GetPointsForEvmSymbol(stEVMPoint[] signalPoints, int signalPointsCount, stEVMSym[] symbolEvm, int symbolCount, Dictionary<int, EvmVsSymbol.SymbolPoints> symbolPointsDic, List<Point> dataList, List<Point> pilotList, List<Point> avgPoint)
        {
            if (signalPoints == null || symbolEvm == null)
            {
                string msg = "the evm data buffer should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            // Null output collections fail without a log entry, unlike the null input buffers
            // above.
            if (symbolPointsDic == null || dataList == null || pilotList == null || avgPoint == null)
            {
                return false;
            }
            Point po;
            for (int i = 0; i < signalPointsCount; i++)
            {
                if (signalPoints[i].validflag == 0)
                {
                    continue;
                }
                po = new Point(signalPoints[i].symbol, signalPoints[i].evm_percent);
                symbolPointsDic[signalPoints[i].symbol].Valid = true;
                if (signalPoints[i].pilotflag != 0)
                {
                    pilotList.Add(po);
                    symbolPointsDic[signalPoints[i].symbol].DataPoints.Add(po);
                }
                else
                {
                    dataList.Add(po);
                    symbolPointsDic[signalPoints[i].symbol].DataPoints.Add(po);
                }
            }
            for (int i = 0; i < symbolCount; i++)
            {
                if (symbolEvm[i].validflag == 0)
                {
                    continue;
                }
                avgPoint.Add(new Point(symbolEvm[i].symbol, symbolEvm[i].evm_percent));
            }
            return true;
        }

        /// <summary>
        /// Fills mask and response traces from stChannelResponse arrays, each entry plotted as
        /// (channel, value) and skipped when validflag is 0. The upper and lower masks each go to
        /// one list, while amplitude and phase are split into segments at runs of invalid entries.
        /// maskUp, maskDown and amplitude are required; phase is processed only when both it and
        /// phaseDataList are non-null.
        /// </summary>
        public static bool GetPointsForChannelResponse(stChannelResponse[] maskUp, List<Point> maskUpPoints, stChannelResponse[] maskDown, List<Point> maskDownPoints, stChannelResponse[] amplitude, List<List<Point>> amplitudeDataList, stChannelResponse[] phase, List<List<Point>> phaseDataList)
        {
            if (maskUp == null || maskDown == null || amplitude == null)
            {
                string msg = "the channel response mask or amplitude data should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }

            // Each array is walked over its whole Length rather than a count given by the caller.
            int length = maskUp.Length;
            for (int i = 0; i < length; i++)
            {
                if (maskUp[i].validflag == 0)
                {
                    continue;
                }
                maskUpPoints.Add(new Point(maskUp[i].channel, maskUp[i].value));
            }

            length = maskDown.Length;
            for (int i = 0; i < length; i++)
            {
                if (maskDown[i].validflag == 0)
                {
                    continue;
                }
                maskDownPoints.Add(new Point(maskDown[i].channel, maskDown[i].value));
            }

            // counter selects the amplitude list that receives points, and unAdd records whether
            // the current segment is still empty. With flags 1, 1, 0, 1 and two lists, the first
            // two points go to list 0 and the last to list 1; with one list all three land in list
            // 0, because counter stops at count - 1. Leading invalid entries and repeated invalid
            // entries do not advance counter.
            length = amplitude.Length;
            int count = amplitudeDataList.Count;
            int counter = 0;
            bool unAdd = true;
            // With no amplitude lists nothing is added, and the method still goes on to phase.
            if (count > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    if (amplitude[i].validflag == 0)
                    {
                        if (!unAdd)
                        {
                            unAdd = true;
                            if (counter < count - 1)
                            {
                                counter++;
                            }
                        }
                        continue;
                    }
                    unAdd = false;
                    amplitudeDataList[counter].Add(new Point(amplitude[i].channel, amplitude[i].value));
                }
            }

            // Phase uses the same segmentation as amplitude, with counter and unAdd reset first.
            if (phase != null && phaseDataList != null)
            {
                length = phase.Length;
                count = phaseDataList.Count;
                counter = 0;
                unAdd = true;
                for (int i = 0; i < length; i++)
                {
                    if (phase[i].validflag == 0)
                    {
                        if (!unAdd)
                        {
                            unAdd = true;
                            if (counter < count - 1)
                            {
                                counter++;
                            }
                        }
                        continue;
                    }
                    unAdd = false;
                    phaseDataList[counter].Add(new Point(phase[i].channel, phase[i].value));
                }
            }
            return true;
        }

        /// <summary>
        /// For Bluetooth, get the symbol const points  from the indicated data buffer
        /// </summary>
        /// <param name="symbolConstData"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <param name="dataPoints"></param>
        /// <returns></returns>
        public static bool GetPointsForBTSymbolConst(stBT_SymbolConst[] symbolConstData, int startIndex, int length, List<Point> dataPoints)
        {
            if (symbolConstData == null || dataPoints == null)
            {
                string msg = "the Bluetooth symbol const data should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                // i counts from 0, and startIndex is added on every access to reach the requested
                // slice.
                dataPoints.Add(new Point(symbolConstData[i + startIndex].Const.Real, symbolConstData[i + startIndex].Const.Imag));
            }
            return true;
        }
        /// <summary>
        ///  For Bluetooth, get the 20dB bandwidth points  from the indicated data buffer
        /// </summary>
        /// <param name="bw20dBData"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <param name="dataPoints"></param>
        /// <param name="maskPoints"></param>
        /// <returns></returns>
        public static bool GetPointsForBT20dB(stBT_BW20dB[] bw20dBData, int startIndex, int length, List<Point> dataPoints, List<Point> maskPoints)
        {
            if (bw20dBData == null || dataPoints == null || maskPoints == null)
            {
                string msg = "the Bluetooth 20 dB bandwidth data should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                dataPoints.Add(new Point(bw20dBData[i + startIndex].freq_Hz * 0.000001, bw20dBData[i + startIndex].pwr_dBm));
                maskPoints.Add(new Point(bw20dBData[i + startIndex].freq_Hz * 0.000001, bw20dBData[i + startIndex].pwr_mask_dBm));
            }
            return true;
        }
        /// <summary>
        /// For Bluetooth, get the evm vs time points from the reference buffer
        /// </summary>
        /// <param name="evmData"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <param name="dataPoints"></param>
        /// <returns></returns>
        public static bool GetPointsForBTDevmVsTime(stBT_DEVM[] evmData, int startIndex, int length, List<Point> dataPoints,List<Point> maskPoints)
        {
            if (evmData == null || dataPoints == null)
            {
                string msg = "the Bluetooth EEVM data should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                dataPoints.Add(new Point(evmData[i + startIndex].time, evmData[i + startIndex].devm_percnet));
            }
            return true;
        }
        /// <summary>
        /// For Bluetooth, get the FMdemodulator points from the data buffer
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <param name="dataPoints"></param>
        /// <param name="maskPoints"></param>
        /// <returns></returns>
        public static bool GetPointsForBTFMDemodulator(stBT_FMDemodulator[] sourceData, int startIndex, int length, List<Point> dataPoints, List<Point> maskPoints)
        {
            if (sourceData == null || dataPoints == null)
            {
                string msg = "the Bluetooth FMDemodulator data should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                dataPoints.Add(new Point(sourceData[i + startIndex].time, sourceData[i + startIndex].freq_Hz * 0.000001));
            }
            return true;
        }
        /// <summary>
        /// For Bluetooth, get the freq error points from teh data buffer
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <param name="dataPoints"></param>
        /// <param name="maskPoints"></param>
        /// <returns></returns>
        public static bool GetPointsForBTFreqError(stBT_FreqErr[] sourceData, int startIndex, int length, List<Point> dataPoints, List<Point> maskPoints)
        {
            if (sourceData == null || dataPoints == null)
            {
                string msg = "the Bluetooth Freq Error data should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                dataPoints.Add(new Point(sourceData[i + startIndex].time, sourceData[i + startIndex].freq_Hz * 0.001));
            }
            return true;
        }
        /// <summary>
        /// For Bluetooth, get the LO leakage points from the data buffer
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <param name="dataPoints"></param>
        /// <param name="maskPoints"></param>
        /// <returns></returns>
        public static bool GetPointsForBTLOLeakage(stBT_LOLeakage[] sourceData, int startIndex, int length, List<Point> dataPoints, List<Point> maskPoints)
        {
            if (sourceData == null || dataPoints == null)
            {
                string msg = "the Bluetooth LO Leakage data should Not be null";
                LogProcess.WriteLogging(LoggingType.Record, msg);
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                dataPoints.Add(new Point(sourceData[i + startIndex].freq_Hz * 0.000001, sourceData[i + startIndex].pwr_dBc));
            }
            return true;
        }

        /// <summary>
        /// True for NaN and for positive or negative infinity. The two replacing callers use it to
        /// decide when to write the default value, and GetDBPointsFromBuffer adds its own test for
        /// zero and negative values.
        /// </summary>
        private static bool DataInvalid(double data)
        {
            if (double.IsInfinity(data) || double.IsNaN(data))
            {
                return true;
            }
            return false;
        }
    }
}
