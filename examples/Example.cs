/*
 * Runs great-circle distance, bearing, destination, NMEA checksum and frost point calculations on
 * fixed inputs, and prints each result to one, four or two decimals.
 */
using System;
using Water_Converter;

// Calls a few of ExtraCalculations' methods and prints each result with its unit.
class Example
{
    static void Main()
    {
        double distance = ExtraCalculations.DistanceBetweenLatLonPoints(51.5074, -0.1278, 48.8566, 2.3522);
        double bearing = ExtraCalculations.BearingBetweenLatLonPoints(51.5074, -0.1278, 48.8566, 2.3522);
        Console.WriteLine("London to Paris: {0:F1} km, bearing {1:F1} degrees", distance, bearing);

        // The arguments run distance in km, bearing in degrees, then start latitude and longitude,
        // which is the reverse of the point-first order above.
        ExtraCalculations.LatLon end = ExtraCalculations.DestinationGivenDistanceAndBearingFromStartLatLon(100, 45, 51.5074, -0.1278);
        Console.WriteLine("100 km at 45 degrees from London: {0:F4} N, {1:F4} E", end.latitude, end.longitude);

        Console.WriteLine("NMEA checksum: {0}", ExtraCalculations.GetNMEAChecksum("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*"));
        Console.WriteLine("Frost point at -10 C and 80 %: {0:F2} C", ExtraCalculations.CalculateFrostpoint(-10, 80));
    }
}
