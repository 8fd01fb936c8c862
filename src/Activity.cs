using System;
using System.Xml.Serialization;

/// <summary>
/// Timed span kept in save data; only the start time, end time and duration are serialized, and the
/// derived values are recomputed from the clock.
/// </summary>
[System.Serializable]
public class Activity {

    // Properties

    /// <summary>
    /// Gets the date and time when this activity started.  When this activity is deserialized
    /// from an XML file, this property can be used to re-synchronize the activity with the game's stored
    /// current time.
    /// </summary>
    public System.DateTime StartTime { get; set; }

    /// <summary>
    /// Gets the date and time when this activity ends.
    /// </summary>
    public System.DateTime EndTime { get; set; }

    /// <summary>
    /// Gets the total duration of this activity in seconds.
    /// </summary>
    public int DurationInSeconds { get; set; }

    /// <summary>
    /// Gets the approximate percentage of the elapsed time of this activity, based on the
    /// current time and the activity's length, as
    /// a decimal value from zero (activity just started) to unity inclusive (1.0 (activity just ended).
    ///
    /// If this value is read after the activity ends, it returns 1.0.
    ///
    /// This is a read-only property because it is redundant with other data members of this object,
    /// and storing this state is therefore redundant and a source of potential bugs were values would
    /// not match.
    /// </summary>
    [XmlIgnore]
    public float PercentageComplete {
        get {
            // Elapsed time is cut to whole seconds; it is negative if the clock was set back
            // before StartTime.
            float seconds = (int)(System.DateTime.Now - StartTime).TotalSeconds;
            // DurationInSeconds must be non-zero; with zero, the float division gives infinity or
            // NaN instead of a number from 0 to 1.
            float percentage = seconds / DurationInSeconds; // 0.3 if three seconds elapsed from 10-second duration span.

            // Clamping makes the value exactly 1.0 once the span has passed, so callers can
            // compare against 1.0f directly.
            if( percentage > 1.0F ) {
                percentage = 1.0F;
            }

            return percentage;
        }
    }

    /// <summary>
    /// Gets the approximate time remaining until the current time exceeds or equals 'EndTime'.
    /// This value is based on the time at the moment when this property is read, and is
    /// zero once 'EndTime' has passed.
    /// </summary>
    [XmlIgnore]
    public System.TimeSpan RemainingTime {
        get {
            // Uses local time, like StartTime set by callers, so clock changes move the result.
            System.TimeSpan remaining = (EndTime - System.DateTime.Now);

            if( remaining.TotalSeconds < 0 ) {
                return new System.TimeSpan(0);
            }

            return remaining;
        }
    }

    /// <summary>
    /// Parameterless constructor needed for XML deserialization.
    /// </summary>
    public Activity() {

    }

    public Activity( int durationInSeconds, System.DateTime startTime ) {
        this.DurationInSeconds = durationInSeconds;
        this.StartTime = startTime;
        // EndTime is fixed here; changing DurationInSeconds later does not move it.
        this.EndTime = startTime + new System.TimeSpan( 0, 0, durationInSeconds );
    }
}
