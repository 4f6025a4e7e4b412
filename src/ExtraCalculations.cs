/*
 * Holds static helpers for spherical-Earth geometry, curve fitting and interpolation, and
 * radiosonde-style atmospheric quantities, plus a CSV start-time reader and an NMEA checksum. The
 * geometry methods take and return degrees and measure distance in km against EARTH_RADIUS.
 * LinearInterpolateNoExtrap clamps to the list ends, then calls FindSurroundingIndices and
 * LinearInterpolate, and BilinearInterpolate chains three LinearInterpolate calls.
 * CalculateGeoPotAltitude averages two VirtualTemp results, and each of those uses
 * VaporPressLiquid. The class keeps no mutable state, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace Water_Converter
{
    public static class ExtraCalculations
    {

        /// <summary>
        /// Distances passed to DestinationGivenDistanceAndBearingFromStartLatLon and returned by
        /// DistanceBetweenLatLonPoints are in km because they are divided or multiplied by this
        /// radius.
        /// </summary>
        public const double EARTH_RADIUS = 6371; //km
        public const double DEGREES_TO_RADIANS = Math.PI / 180; //radians / degree
        public const double RADIANS_TO_DEGREES = 180 / Math.PI; //degrees / radian
        /// <summary>
        /// Latitude and longitude in degrees, filled by
        /// DestinationGivenDistanceAndBearingFromStartLatLon.
        /// </summary>
        public struct LatLon
        {
            public double latitude;
            public double longitude;
        }

        #region Regression and interpolation

        /// <summary>
        /// Ordinary least-squares fit of y = m*x + b; for x {1,2,3}, y {2,4,6} the sums are 6, 12,
        /// 14 and 28, the denominator is 3*14-36=6, so b=0 and m=2.
        /// </summary>
        public static void LinearRegression(List<double> xValues, List<double> yValues, out double m, out double b)
        {
            if (xValues.Count != yValues.Count)
            {
                // Mismatched lengths throw before any summing, so m and b are never assigned in
                // that case.
                throw new Exception("x and y dimensions don't match for regression");
            }

            //determine the m's and b's for linear interpolation by building a regression from xValues and yValues
            int count = xValues.Count;
            double xSum = 0;
            double ySum = 0;
            double xxSum = 0;
            double xySum = 0;
            double xValue, yValue;
            for (int i = 0; i < xValues.Count; i++)
            {
                xValue = xValues[i];
                yValue = yValues[i];

                // A pair with NaN in either coordinate is left out of every sum and lowers the
                // count used in the formulas.
                if (!Double.IsNaN(xValue) && !Double.IsNaN(yValue))
                {
                    xSum += xValue;
                    ySum += yValue;
                    xxSum += xValue * xValue;
                    xySum += xValue * yValue;
                }
                else
                {
                    count--;
                }
            }

            // Empty lists or all-NaN pairs give NaN outputs; a single valid point, or all-equal x
            // values, leaves a zero denominator, which double division turns into NaN or infinity
            // rather than an exception.
            if (count <= 0)
            {
                m = Double.NaN;
                b = Double.NaN;
                return;
            }

            double denominator = count * xxSum - xSum * xSum;
            b = (ySum * xxSum - xySum * xSum) / denominator;
            m = (count * xySum - ySum * xSum) / denominator;
        }

        // main method for (Lat, Lon) interpolation given distance and bearing
        public static LatLon DestinationGivenDistanceAndBearingFromStartLatLon(double distance, double bearing, double startLatitude, double startLongitude)
        {
            // Solves the spherical direct problem: distance in km becomes an angular distance via
            // distance/EARTH_RADIUS, and bearing is in degrees clockwise from north, since
            // sin(bearing) drives the eastward longitude change.
            double bLat, bLon;

            // The parameters are value copies, so converting them to radians in place does not
            // touch the caller's values.
            startLatitude = startLatitude * DEGREES_TO_RADIANS;
            startLongitude = startLongitude * DEGREES_TO_RADIANS;
            bearing = bearing * DEGREES_TO_RADIANS;

            // Asin keeps the destination latitude within -90 to 90 degrees.
            bLat = Math.Asin(Math.Sin(startLatitude) * Math.Cos(distance / EARTH_RADIUS) + Math.Cos(startLatitude) * Math.Sin(distance / EARTH_RADIUS) * Math.Cos(bearing));
            bLon = startLongitude + Math.Atan2(Math.Sin(bearing) * Math.Sin(distance / EARTH_RADIUS) * Math.Cos(startLatitude), Math.Cos(distance / EARTH_RADIUS) - Math.Sin(startLatitude) * Math.Sin(bLat));

            //normalize to (-180, 180)
            bLon = (bLon + 3 * Math.PI) % (2 * Math.PI) - Math.PI;

            // The preceding wrap maps longitude into [-180, 180); for example, 200 degrees plus
            // 3*pi, taken modulo 2*pi and less pi, comes out as -160 degrees.
            LatLon toReturn;
            toReturn.latitude = bLat * RADIANS_TO_DEGREES;
            toReturn.longitude = bLon * RADIANS_TO_DEGREES;

            return toReturn;
        }

        #endregion

        #region Distance and bearing

        // Haversine formula
        public static double DistanceBetweenLatLonPoints(double lat1, double lon1, double lat2, double lon2)
        {
            // Haversine formula on a sphere; the latitude and longitude differences are converted
            // to radians before halving.
            double deltaLat = (lat2 - lat1) * DEGREES_TO_RADIANS;
            double deltaLon = (lon2 - lon1) * DEGREES_TO_RADIANS;

            double lat1_rad = lat1 * DEGREES_TO_RADIANS;
            double lat2_rad = lat2 * DEGREES_TO_RADIANS;

            // a is the squared half-chord between the points; it stays in 0..1 for valid inputs,
            // so both square roots on the next line are real.
            double a = Math.Pow(Math.Sin(deltaLat / 2), 2) + Math.Cos(lat1_rad) * Math.Cos(lat2_rad) * Math.Pow(Math.Sin(deltaLon / 2), 2);
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));

            // The central angle c times the radius gives the great-circle distance in km.
            double d = EARTH_RADIUS * c;

            return d; //in km
        }

        // initial bearing from point 1 to point 2
        public static double BearingBetweenLatLonPoints(double lat1, double lon1, double lat2, double lon2)
        {
            // The longitude difference is kept in degrees and converted at each use below.
            double dLon = lon2 - lon1;

            // Atan2 yields -180 to 180 degrees, clockwise from north; the return wrap turns -90
            // into 270 and leaves 90 as 90.
            double b = RADIANS_TO_DEGREES * Math.Atan2((Math.Sin(dLon * DEGREES_TO_RADIANS) * Math.Cos(lat2 * DEGREES_TO_RADIANS)),
                (Math.Cos(lat1 * DEGREES_TO_RADIANS) * Math.Sin(lat2 * DEGREES_TO_RADIANS) - Math.Sin(lat1 * DEGREES_TO_RADIANS) * Math.Cos(lat2 * DEGREES_TO_RADIANS) * Math.Cos(dLon * DEGREES_TO_RADIANS)));

            //normalize the heading into 0-360
            return (b + 360) % 360;
        }

        #endregion

        #region Utility

        /// <summary>
        /// Reads only the first line of the file, joins its first two comma-separated fields with a
        /// space and parses them with the current culture; an empty file or a line with fewer than
        /// two fields throws.
        /// </summary>
        public static DateTime GetStartUTCDateTimeFromRAW(string fileNameWithPath)
        {
            DateTime startTime;
            // Disposing the reader also closes the FileStream it wraps.
            using (StreamReader reader = new StreamReader(new FileStream(fileNameWithPath, FileMode.Open, FileAccess.Read)))
            {
                string[] inFields = reader.ReadLine().Split(',');
                startTime = DateTime.Parse(inFields[0].Trim() + " " + inFields[1].Trim()); //UTC
            }

            return startTime;
        }

        // NMEA checksum: XOR of all characters between '$' and '*'
        public static string GetNMEAChecksum(string sentence)
        {
            // XORs every character except '$' up to the first '*'; "$AB*" gives 0x41 ^ 0x42 =
            // 0x03, returned as "03".
            int checksum = 0;

            foreach (char c in sentence)
            {
                if (c == '$')
                {
                    continue; //ignored
                }
                if (c == '*')
                {
                    break; //stop iterating
                }

                // Assigning when the running value is 0 gives the same result as XOR with 0;
                // Convert.ToByte throws for characters above 255.
                if (checksum == 0)
                {
                    checksum = Convert.ToByte(c);
                }
                else
                {
                    checksum ^= Convert.ToByte(c);
                }
            }

            //return the hex formatted
            return checksum.ToString("X2");
        }

        #endregion

        #region Calculations and formulas

        /// <summary>
        /// Same conversion as multiplying by DEGREES_TO_RADIANS, with the operations in a different
        /// order.
        /// </summary>
        public static double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        public static double RadiansToDegrees(double radians)
        {
            return radians * 180.0 / Math.PI;
        }

        // --------------------------------------------------------------------------
        // MATHS
        // --------------------------------------------------------------------------

        // find the indices in a list formed by two values
        public static void FindSurroundingIndices(double value, List<double> searchList, out int lowerIndex, out int upperIndex)
        {
            // lowerIndex is the last item below value and upperIndex the first item at or above
            // it, each -1 if there is none; they are neighbours only when the list is ascending,
            // e.g. {0,10,20} with 15 gives 1 and 2.
            lowerIndex = searchList.FindLastIndex(
                           delegate(double item)
                           {
                               return item < value;
                           });

            upperIndex = searchList.FindIndex(
                            delegate(double item)
                            {
                                return item >= value;
                            });
        }

        //http://en.wikipedia.org/wiki/Linear_interpolation
        public static double LinearInterpolate(double x, double x0, double y0, double x1, double y1)
        {
            //x1 != x0
            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }

        //preforms linear interpolation given two lists for the domain and range
        public static double LinearInterpolateNoExtrap(double x, List<double> xList, List<double> yList)
        {
            // Empty or mismatched lists throw; values beyond either end return the end y, so the
            // result is never extrapolated.
            if (xList.Count <= 0) { throw new Exception("no data elements for interpolation"); }
            if (xList.Count != yList.Count) { throw new Exception("data list sizes don't match for interpolation"); }
            int listCount = xList.Count;

            //test if x is outside the range of x values (i.e., outside the interpolation range)
            if (x <= xList[0]) { return yList[0]; }
            if (x >= xList[listCount - 1]) { return yList[listCount - 1]; }

            int lowerIndex, upperIndex;
            // x lies strictly inside the ends here, so in an ascending list both indices exist;
            // xList {0,10,20}, yList {0,100,400}, x=15 gives 100 + 5*300/10 = 250.
            FindSurroundingIndices(x, xList, out lowerIndex, out upperIndex);

            return LinearInterpolate(x, xList[lowerIndex], yList[lowerIndex], xList[upperIndex], yList[upperIndex]);
        }

        //http://en.wikipedia.org/wiki/Bilinear_interpolation
        public static double BilinearInterpolate(double x, double y, double x1, double y1, double x2, double y2, double z11, double z21, double z22, double z12)
        {
            // Interpolates along x on both y edges first, then along y; z11 and z21 are paired
            // with y1 here, z12 and z22 with y2.
            double y1Interpolate = LinearInterpolate(x, x1, z11, x2, z21);
            double y2Interpolate = LinearInterpolate(x, x1, z12, x2, z22);
            // Blends the two edge values along y; corners z11=0, z21=10, z12=20, z22=30 at the
            // midpoint give edges 5 and 25, then 15.
            return LinearInterpolate(y, y1, y1Interpolate, y2, y2Interpolate);
        }

        /// <summary>
        /// Steps geopotential height from the previous level by 29.2894 *
        /// ln(previousPressure/pressure) * mean virtual temperature; 1000 to 900 hPa at 280 K adds
        /// about 864 m.
        /// </summary>
        public static double CalculateGeoPotAltitude(double pressure, /* hPa      */
                                                     double previousPressure,
                                                     double temperature, /* Celcius  */
                                                     double previousTemperature,
                                                     double humidity, /* 0-100    */
                                                     double previousHumidity,
                                                     double previousGeoPotAltitude /* Meters M */)
        {
            double tempVirtual;
            double height = previousGeoPotAltitude;

            // A non-positive pressure at either level returns the previous altitude unchanged and
            // skips the log and the division.
            if ((previousPressure > 0) && (pressure > 0))
            {
                tempVirtual = (VirtualTemp(previousPressure, previousTemperature, previousHumidity) + VirtualTemp(pressure, temperature, humidity)) / 2;
                height = previousGeoPotAltitude + 29.2894 * Math.Log(previousPressure / pressure) * tempVirtual;
            }

            return height;
        }

        // retrun virtual temperatre in degree kelvin
        public static double VirtualTemp(double p, /* hPa     */
                                         double t,  /* Celcius */
                                         double u  /* 0-100   */)
        {
            // Scales kelvin by 1 + 0.37821*e/p, where e is u percent of saturation pressure; 20 C,
            // 50% and 1000 hPa give about 294.4 K.
            double vaporPress, tempVirtual;

            // Humidity of 0 or above 100, or a non-positive pressure, falls back to the plain
            // temperature in kelvin.
            if ((u > 0) && (u <= 100) && (p > 0))
            {
                vaporPress = VaporPressLiquid(t);
                tempVirtual = (t + 273.15) * (1 + 0.37821 * (u * vaporPress / (100.0 * p)));
            }
            else
            {
                tempVirtual = (t + 273.15);
            }

            return tempVirtual;
        }

        // solve for vapor saturation pressure vs. liquid water, wish there was a closed
        // form solve to this
        // see http://www.vaisala.com/Vaisala%20Documents/Application%20notes/Humiditiy_and_Moisture_Calculations.pdf
        public static double VaporPressLiquid(double T) // return saturation vapor pressure in hPa, Temperature in C
        {
            // Shifts T to kelvin in place and divides the exponential by 100 to give the hPa
            // stated in the header; at or below absolute zero, Math.Log returns -infinity or NaN.
            T += 273.15;
            double vaporPress = Math.Exp(-5800.2206 / T + 1.3914993 - 0.048640239 * T + 0.000041764768 * Math.Pow(T, 2.0) - 0.000000014452093 * Math.Pow(T, 3.0) + 6.5459673 * Math.Log(T)) / 100.0; //eq 12
            return vaporPress;
        }

        // and over ice
        public static double VaporPressIce(double T) // return sat vapor pressuree in hPa, Temperature in C
        {
            // At 273.16 K every term but log10(6.1071) vanishes, so an input of 0.01 C returns
            // 6.1071 hPa.
            T = T + 273.15;
            double vaporPress = Math.Pow(10.0, (-9.09718 * (273.16 / T - 1.0) - 3.56654 * Math.Log10(273.16 / T) + 0.876793 * (1.0 - (T / 273.16)) + Math.Log10(6.1071))); //eq 13
            return vaporPress;
        }

        // Calculate the theta parameter
        public static double CalculateTheta(double temperature, /* Celcius */
                                            double pressure /* hPa     */)
        {
            // Potential temperature relative to 1000 hPa; 0 C at 500 hPa gives 273.15 * 2^0.286,
            // about 333 K, and a non-positive pressure returns NaN.
            double theta = Double.NaN;

            if (pressure > 0)
            {
                double temperatureKelvin = temperature + 273.15;
                theta = temperatureKelvin * Math.Pow((1000 / pressure), 0.286);
            }

            return theta;
        }

        // Calculate the frostpoint
        public static double CalculateFrostpoint(double temperature, /* Celcius */
                                                 double humidity /* 0-100    */)
        {
            // Stays NaN when the temperature is not above absolute zero or the resulting vapour
            // pressure is not positive, as with zero or negative humidity.
            double frostpoint = Double.NaN;

            double temperatureKelvin = temperature + 273.15;

            // E_T here is the same exponential as VaporPressLiquid without the division by 100,
            // and the frost-point formula below takes its log10 at that scale.
            if (temperatureKelvin > 0)
            {
                //eq 5
                double E_T = Math.Pow(Math.E, (-5800.2206 / temperatureKelvin + 1.3914993 - 0.048640239 * temperatureKelvin + 0.000041764768 * Math.Pow(temperatureKelvin, 2.0) - 0.000000014452093 * Math.Pow(temperatureKelvin, 3.0) + 6.5459673 * Math.Log(temperatureKelvin)));
                // E_T = vapor press over liquid at temp T

                //eq 6
                double E = humidity * E_T / 100.0;
                //E = vapor press at temp T

                if (E > 0)
                {
                    //eq 7
                    frostpoint = -2663.5 / (Math.Log10(E) - 12.537) - 273.15;
                }
            }

            // return value in Celcisus
            return frostpoint;
        }

        #endregion
    }
}
