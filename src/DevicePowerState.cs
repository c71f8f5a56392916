namespace yStock
{
    //
    // Summary:
    //     Provides an enumerated type that identifies the possible device power states.
    public enum DevicePowerState
    {
        //
        // Summary:
        //     No device state specified.
        PwrDeviceUnspecified = -1,
        //
        // Summary:
        //     The device is in the D0 state. In this state, the device is attentive to its
        //     interface. The device should refrain from initiating any interface activity.
        FullOn = 0,
        //
        // Summary:
        //     The device is in the D1 state. The power and/or clock to the device is reduced
        //     or maintained at a fixed level.
        LowPower = 1,
        //
        // Summary:
        //     The device is in the D2 state. The power and/or clock to the device is reduced
        //     or maintained at a fixed level.
        Standby = 2,
        //
        // Summary:
        //     The device is in the D3 state. The device is optimized for standby power consumption.
        Sleep = 3,
        //
        // Summary:
        //     The device is powered off.
        Off = 4,
        //
        // Summary:
        //     Not supported.
        PwrDeviceMaximum = 5,
    }
}
