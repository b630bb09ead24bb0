/*
 * Keeps Windows from going to sleep through the kernel32 power request API. SuppressSuspend
 * creates a request carrying a reason string and marks it system-required, and EnableSuspend
 * clears that mark. The two methods share two static handle fields: currentPowerRequest holds the
 * active request, and suppressedPowerRequest holds one waiting to be cleared. EnableSuspend does
 * nothing unless an earlier SuppressSuspend stored a handle.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Prilatix.SuspendDelay
{
	public class Delayer
	{
		private const int POWER_REQUEST_CONTEXT_VERSION = 0;
		/// <summary>
		/// This flag tells PowerCreateRequest to read the reason from SimpleReasonString rather
		/// than from a localized resource.
		/// </summary>
		private const int POWER_REQUEST_CONTEXT_SIMPLE_STRING = 0x00000001;
		internal enum PowerRequestType
		{
			PowerRequestDisplayRequired = 0,
			PowerRequestSystemRequired,
			PowerRequestAwayModeRequired,
			PowerRequestExecutionRequired
		}
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		 internal struct POWER_REQUEST_CONTEXT
		{
			public UInt32 Version;
			public UInt32 Flags;
			/// <summary>
			/// Marshalled as a pointer to a UTF-16 string, matching the LPWSTR field the API
			/// expects.
			/// </summary>
			[MarshalAs(UnmanagedType.LPWStr)]
			public string SimpleReasonString;
		};
		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern IntPtr PowerCreateRequest(ref POWER_REQUEST_CONTEXT Context);
		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern bool PowerSetRequest(IntPtr PowerRequestHandle, PowerRequestType RequestType);
		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern bool PowerClearRequest(IntPtr PowerRequestHandle, PowerRequestType RequestType);
		private static IntPtr currentPowerRequest;
		private static IntPtr suppressedPowerRequest;
		public static void SuppressSuspend()
		{
			if (currentPowerRequest != IntPtr.Zero)
			{
				// The replaced handle stays in suppressedPowerRequest, so a later EnableSuspend
				// clears it again.
				suppressedPowerRequest = currentPowerRequest;
				PowerClearRequest(currentPowerRequest, PowerRequestType.PowerRequestSystemRequired);
				currentPowerRequest = IntPtr.Zero;
			}
			POWER_REQUEST_CONTEXT Context;
			Context.Flags = POWER_REQUEST_CONTEXT_SIMPLE_STRING;
			Context.Version = POWER_REQUEST_CONTEXT_VERSION;
			Context.SimpleReasonString = "Standby delayed for NorvoLix USB port closure";
			currentPowerRequest = PowerCreateRequest(ref Context);
			if (currentPowerRequest == IntPtr.Zero)
			{
				int error = Marshal.GetLastWin32Error();
				if (error != 0)
				{
					throw new Win32Exception(error);
				}
			}
			if (!PowerSetRequest(currentPowerRequest, PowerRequestType.PowerRequestSystemRequired))
			{
				// Zeroing the field first does not disturb the error code, because SetLastError =
				// true makes the marshaller save it right after the native call.
				currentPowerRequest = IntPtr.Zero;
				int error = Marshal.GetLastWin32Error();
				if (error != 0)
				{
					throw new Win32Exception(error);
				}
			}
		}
		public static void EnableSuspend()
		{
			// The request created by the latest SuppressSuspend is moved to suppressedPowerRequest
			// and released here.
			if (currentPowerRequest != IntPtr.Zero)
			{
				suppressedPowerRequest = currentPowerRequest;
				currentPowerRequest = IntPtr.Zero;
			}
			if (suppressedPowerRequest != IntPtr.Zero)
			{
				// Both branches reset the field, so the handle is cleared at most once whether or
				// not the call succeeds.
				if (!PowerClearRequest(suppressedPowerRequest, PowerRequestType.PowerRequestSystemRequired))
				{
					suppressedPowerRequest = IntPtr.Zero;
					int error = Marshal.GetLastWin32Error();
					if (error != 0)
					{
						throw new Win32Exception(error);
					}
				}
				else
				{
					suppressedPowerRequest = IntPtr.Zero;
				}
			}
		}
	}
}
