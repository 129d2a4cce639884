using System;
using System.Runtime.InteropServices;

namespace Utils.PInvoke
{

    /// <summary>
    /// Enables an application to inform the system that it is in use, thereby preventing 
    /// the system from entering sleep or turning off the display while the application is running.
    /// Requires Windows XP with SP2 or Windows Server 2003 family.
    /// <remarks>
    /// In Windows XP, display is turned off, but system is not entering sleep.
    /// </remarks>
    /// <remarks>
    /// Non combinable
    /// </remarks>
    /// <seealso cref="http://msdn.microsoft.com/en-us/library/aa373208.aspx"/>
    /// </summary>
    [FlagsAttribute]
    public enum ExecutionState : uint
    {
        /// <summary>
        /// Forces the system to be in the working state by resetting the system idle timer.
        /// </summary>
        SYSTEM_REQUIRED = 0x00000001,

        /// <summary>
        /// Forces the display to be on by resetting the display idle timer.
        /// </summary>
        DISPLAY_REQUIRED = 0x00000002,

        /// <summary>
        /// Informs the system that the user is not idle. System will not enter standby mode 
        /// and display sleep is turned off(burn prevension)(actually ES_SYSTEM_REQUIRED has more prority).
        /// This value is automatically used by Input Idle Detector. With ES_CONTINUOUS alone, you can reset system idle timer.
        /// </summary>
        USER_PRESENT = 0x00000004,

        /// <summary>
        /// Enables away mode. This value must be specified with ES_CONTINUOUS.
        /// Away mode should be used only by media-recording and media-distribution applications that must 
        /// perform critical background processing on desktop computers while the computer appears to be sleeping.
        /// <remarks>
        /// Away mode is being deprecated in Win 8+. If the system fully sleeps, new calls to SetThreadExecutionState(ES_AWAYMODE_REQUIRED)
        /// will msot likely fail - the system might or might not sleep depending when the call is made.
        /// </remarks>
        /// </summary>
        AWAYMODE_REQUIRED = 0x00000040,

        /// <summary>
        /// Informs the system that the state being set should remain in effect until the next call that uses ES_CONTINUOUS 
        /// and one of the other state flags is cleared.
        /// <remarks>
        /// !Caution of use, this flag can affect system for a whole life time of the app.
        /// </remarks>
        /// </summary>
        CONTINUOUS = 0x80000000,
    }


    /// <summary>
    /// Flag values for mouse input; only Move is defined.
    /// </summary>
    public enum MouseEventF
    {
        Move = 0x0001
    }
}
