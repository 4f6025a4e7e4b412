/*
 * xUnit facts check ExtraCalculations against known results for regression, great-circle geometry,
 * raw-file start time, NMEA checksum, interpolation, and humidity and altitude formulas. Each fact
 * calls static methods directly, so there is no fixture or shared state. Only the raw-file fact
 * touches the disk, and it uses a temporary file that it deletes itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Water_Converter;
using Xunit;

namespace Water_Converter.Tests
{
    // Expected values are worked by hand from each formula or taken from published tables.
    public class ExtraCalculationsTests
    {
        [Fact]
        public void LinearRegressionFitsPairsAndLeavesOutNaN()
        {
            double m, b;
            // The NaN pair is dropped, which leaves (1,3), (2,5) and (3,7) on the line y = 2x + 1.
            ExtraCalculations.LinearRegression(new List<double> { 1, 2, Double.NaN, 3 }, new List<double> { 3, 5, 100, 7 }, out m, out b);
            Assert.Equal(2, m, 1e-9);
            Assert.Equal(1, b, 1e-9);

            // When the only pair holds NaN, no data remains, and the test expects NaN for both
            // slope and intercept rather than an exception.
            ExtraCalculations.LinearRegression(new List<double> { Double.NaN }, new List<double> { 1 }, out m, out b);
            Assert.True(Double.IsNaN(m) && Double.IsNaN(b));

            // Assert.Throws matches the exact type, so unequal list lengths must throw a plain
            // Exception and not a subclass.
            Assert.Throws<Exception>(() => ExtraCalculations.LinearRegression(new List<double> { 1 }, new List<double>(), out m, out b));
        }

        [Fact]
        public void DestinationGoesEastAlongTheEquatorAcross180()
        {
            // 2 degrees of arc on a 6371 km sphere is 222.39 km.
            ExtraCalculations.LatLon end = ExtraCalculations.DestinationGivenDistanceAndBearingFromStartLatLon(222.39, 90, 0, 179);
            Assert.Equal(0, end.latitude, 1e-6);
            // Going 2 degrees east from 179 must wrap to -179 instead of 181. The loose tolerance
            // allows for the rounded 222.39 km.
            Assert.Equal(-179, end.longitude, 1e-3);
        }

        [Fact]
        public void DistanceOfOneDegreeAlongTheEquatorIsInKm()
        {
            // 6371 km times pi/180 is 111.195 km, so the distance is expected in km on a 6371 km
            // sphere.
            Assert.Equal(111.195, ExtraCalculations.DistanceBetweenLatLonPoints(0, 0, 0, 1), 1e-3);
        }

        [Fact]
        public void BearingIsBetween0And360()
        {
            Assert.Equal(0, ExtraCalculations.BearingBetweenLatLonPoints(0, 0, 1, 0), 1e-9);
            Assert.Equal(90, ExtraCalculations.BearingBetweenLatLonPoints(0, 0, 0, 1), 1e-9);
            // A westward bearing is expected as 270, not -90, so results must fall in the 0 to 360
            // range.
            Assert.Equal(270, ExtraCalculations.BearingBetweenLatLonPoints(0, 0, 0, -1), 1e-9);
        }

        [Fact]
        public void StartTimeIsReadFromTheFirstLineOfARawFile()
        {
            string path = Path.GetTempFileName();
            // Each line holds comma-separated date, time and pressure. Only the first line should
            // decide the start time.
            File.WriteAllText(path, "2026-12-13, 10:58:53, 1013.2\n2026-12-13, 10:58:54, 1013.1\n");
            try
            {
                Assert.Equal(new DateTime(2026, 12, 13, 10, 58, 53), ExtraCalculations.GetStartUTCDateTimeFromRAW(path));
            }
            finally
            {
                // Deleting in finally removes the temporary file even when the assertion fails.
                File.Delete(path);
            }
        }

        [Fact]
        public void NMEAChecksumOfAGGASentence()
        {
            // The expected value is the XOR checksum that NMEA 0183 defines, which here matches
            // the hex digits already after the asterisk.
            Assert.Equal("47", ExtraCalculations.GetNMEAChecksum("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47"));
        }

        [Fact]
        public void DegreesAndRadiansConvert()
        {
            Assert.Equal(Math.PI, ExtraCalculations.DegreesToRadians(180), 1e-12);
            Assert.Equal(90, ExtraCalculations.RadiansToDegrees(Math.PI / 2), 1e-12);
        }

        [Fact]
        public void InterpolationFindsIndicesAndClampsOutsideTheRange()
        {
            int lower, upper;
            // An x equal to a grid point (10) is expected to give that point as the upper index
            // and the one before it as the lower.
            ExtraCalculations.FindSurroundingIndices(10, new List<double> { 0, 10, 20 }, out lower, out upper);
            Assert.Equal(0, lower);
            Assert.Equal(1, upper);
            ExtraCalculations.FindSurroundingIndices(25, new List<double> { 0, 10, 20 }, out lower, out upper);
            // Past the last point, lower is the last index and upper is -1, which marks that no
            // upper neighbour exists.
            Assert.Equal(2, lower);
            Assert.Equal(-1, upper);

            List<double> xs = new List<double> { 0, 10 };
            List<double> ys = new List<double> { 100, 200 };
            // 2.5 is a quarter of the way from 0 to 10, so 100 + 0.25 * 100 = 125.
            Assert.Equal(125, ExtraCalculations.LinearInterpolateNoExtrap(2.5, xs, ys), 1e-9);
            // Outside the x range the end values are returned exactly, with no extrapolation.
            Assert.Equal(100, ExtraCalculations.LinearInterpolateNoExtrap(-5, xs, ys));
            Assert.Equal(200, ExtraCalculations.LinearInterpolateNoExtrap(15, xs, ys));
            // Empty lists and unequal list lengths are both expected to throw a plain Exception.
            Assert.Throws<Exception>(() => ExtraCalculations.LinearInterpolateNoExtrap(1, new List<double>(), new List<double>()));
            Assert.Throws<Exception>(() => ExtraCalculations.LinearInterpolateNoExtrap(1, xs, new List<double> { 100 }));
        }

        [Fact]
        public void BilinearInterpolateTakesEachCornerAtItsOwnPoint()
        {
            // z11 = f(x1, y1), z21 = f(x2, y1), z22 = f(x2, y2), z12 = f(x1, y2)
            Assert.Equal(1, ExtraCalculations.BilinearInterpolate(0, 0, 0, 0, 1, 1, 1, 2, 3, 4), 1e-9);
            // The point (0, 1) is (x1, y2), so it must return z12 = 4. A swapped corner would fail
            // here.
            Assert.Equal(4, ExtraCalculations.BilinearInterpolate(0, 1, 0, 0, 1, 1, 1, 2, 3, 4), 1e-9);
            // edges at y1 = 1.5 and y2 = 3.5, a quarter of the way up: 2
            Assert.Equal(2, ExtraCalculations.BilinearInterpolate(0.5, 0.25, 0, 0, 1, 1, 1, 2, 3, 4), 1e-9);
        }

        [Fact]
        public void GeoPotAltitudeRisesAsPressureFalls()
        {
            // Dry air: 29.2894 * ln(1000 / 900) * (293.15 + 288.15) / 2 = 896.93 m
            Assert.Equal(896.93, ExtraCalculations.CalculateGeoPotAltitude(900, 1000, 15, 20, 0, 0, 0), 1e-2);
            // With pressure 0 the expected 50 equals all three trailing arguments, so this fact
            // does not show which of them is returned.
            Assert.Equal(50, ExtraCalculations.CalculateGeoPotAltitude(0, 1000, 15, 20, 50, 50, 50));
            // Saturation vapour pressure over water at 20 C is 23.39 hPa.
            Assert.Equal(23.39, ExtraCalculations.VaporPressLiquid(20), 1e-2);
            // At 50 % the vapour pressure is 11.695 hPa, so 293.15 * (1 + 0.37821 * 11.695 / 1000)
            // = 294.45 K.
            Assert.Equal(294.45, ExtraCalculations.VirtualTemp(1000, 20, 50), 1e-2);
        }

        [Fact]
        public void VirtualTempIsHighestAtSaturation()
        {
            // 293.15 * (1 + 0.37821 * 23.39 / 1000) = 295.74 K
            Assert.Equal(295.74, ExtraCalculations.VirtualTemp(1000, 20, 100), 1e-2);
            // Humidity above 100 % is expected to give the plain Kelvin temperature with no vapour
            // correction.
            Assert.Equal(293.15, ExtraCalculations.VirtualTemp(1000, 20, 101), 1e-9);
        }

        [Fact]
        public void VaporPressIceAtMinus10()
        {
            // Saturation vapour pressure over ice at -10 C is 2.60 hPa.
            Assert.Equal(2.60, ExtraCalculations.VaporPressIce(-10), 1e-2);
        }

        [Fact]
        public void ThetaAt850hPaAndNaNWithoutPressure()
        {
            // 283.15 * (1000 / 850) ^ 0.286 = 296.62 K
            Assert.Equal(296.62, ExtraCalculations.CalculateTheta(10, 850), 1e-2);
            // A pressure of zero is expected to give NaN rather than infinity or an exception.
            Assert.True(Double.IsNaN(ExtraCalculations.CalculateTheta(10, 0)));
        }

        [Fact]
        public void FrostpointAtSaturationAndNaNWithoutVapour()
        {
            // 100 % at -10 C: E = 286.56 Pa, -2663.5 / (log10(E) - 12.537) - 273.15 = -8.91 C
            Assert.Equal(-8.91, ExtraCalculations.CalculateFrostpoint(-10, 100), 1e-2);
            // Zero humidity means zero vapour pressure, whose logarithm is undefined, so NaN is
            // expected.
            Assert.True(Double.IsNaN(ExtraCalculations.CalculateFrostpoint(-10, 0)));
        }
    }
}
