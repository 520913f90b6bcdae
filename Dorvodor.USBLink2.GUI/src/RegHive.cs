/*
 * Registry root handles, typed as UIntPtr to match RegistryWOW6432's key parameters.
 */
namespace Dorvodor.USBLink2.GUI
{
    using System;

    public static class RegHive
    {
        public static readonly UIntPtr LocalMachine = new UIntPtr(0x80000002L);
        public static readonly UIntPtr CurrentUser = new UIntPtr(0x80000001L);
    }
}
