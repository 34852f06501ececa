/*
 * Interfaces exposing read-only run counts for calibration standards and samples, and run data as
 * text.
 */
namespace Belrador.FTDI.RunCounter
{
    public interface IRunCounterViewModel
    {
        uint CalStdRunCount
        {
            get;
        }
        uint SampleRunCount
        {
            get;
        }
    }
    public interface IRunCounterData
    {
        string RunData
        {
            get;
        }
    }
}
