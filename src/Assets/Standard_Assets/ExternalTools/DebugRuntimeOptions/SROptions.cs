using System;

public delegate void SROptionsPropertyChanged(SROptions sender, String propertyName );

/// <summary>
/// Default Options for our Debug Menu
/// You can add your own options and they'll show up in the Debug Menu 
/// </summary>
public class SROptions
{
    #region Static Properties
    /// <summary>
    /// One shared instance is created when the type is initialized. Current always returns this
    /// same object.
    /// </summary>
    private static readonly SROptions current = new SROptions();
    #endregion

    #region Attribute Definitions

    /// <summary>
    /// Only stores the bounds. Nothing here clamps a property to them, so any enforcement belongs
    /// to whatever reads the attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }


    [AttributeUsage(AttributeTargets.Property)]
	public sealed class IncrementAttribute : Attribute
    {
        /// <summary>
        /// Only the step size is stored. Applying it is left to whatever reads the attribute.
        /// </summary>
        public readonly double Increment;
        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }


    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class SortAttribute : Attribute
    {
        /// <summary>
        /// Only the priority value is stored. The ordering itself happens where the attribute is
        /// read.
        /// </summary>
        public readonly int SortPriority;
        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }


    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;
        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }

#endregion

    #region Event Definitions
    // This event notifies listeners when a property value has changed. This is required to support
    // two-way bindings in the debug menu UI. 
    public event SROptionsPropertyChanged PropertyChanged;

	public static SROptions Current { get { return current; } }

	/// <summary>
	/// This does nothing when no listener is subscribed. A setter must pass its exact property name
	/// for bindings to match.
	/// </summary>
	public void OnPropertyChanged(string propertyName)
	{
		if (PropertyChanged != null)
		{
			PropertyChanged(this, propertyName);
		}
	}
    #endregion
}
