/*
 * Declares the signatures of native-to-managed callbacks for a client library: each delegate is
 * marked Cdecl so an instance can be marshalled to a C function pointer that native code calls
 * when an event occurs. Most take the server connection handler ID first to say which connection
 * the event belongs to, followed by IDs, names and messages. Strings are converted from native
 * char pointers on each call. A few hand values back through ref parameters or through native
 * buffers given as IntPtr. No delegate returns a value.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A delegate instance handed to native code as a function pointer must stay referenced from
/// managed code while native code can call it, or the garbage collector may reclaim it.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void dummy1_type();

/// <summary>
/// Under Cdecl the caller clears the stack, so parameter count, types and order must match the
/// native signature exactly; a mismatch corrupts the call.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onChannelDescriptionUpdateEvent_type(ulong serverConnectionHandlerID, ulong channelID);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onChannelMoveEvent_type(ulong serverConnectionHandlerID, ulong channelID, ulong newChannelParentID, ushort invokerID, string invokerName, string invokerUniqueIdentifier);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onChannelPasswordChangedEvent_type(ulong serverConnectionHandlerID, ulong channelID);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onChannelSubscribeEvent_type(ulong serverConnectionHandlerID, ulong channelID);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onChannelSubscribeFinishedEvent_type(ulong serverConnectionHandlerID);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onChannelUnsubscribeEvent_type(ulong serverConnectionHandlerID, ulong channelID);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onChannelUnsubscribeFinishedEvent_type(ulong serverConnectionHandlerID);

/// <summary>
/// cancelConnect is passed by reference, so a value the handler stores is seen by the native caller
/// once the callback returns.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onCheckServerUniqueIdentifierEvent_type(ulong serverConnectionHandlerID, string ServerUniqueIdentifier, ref int cancelConnect);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onClientIDsEvent_type(ulong serverConnectionHandlerID, string uniqueClientIdentifier, ushort clientID, string clientName);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onClientIDsFinishedEvent_type(ulong serverConnectionHandlerID);

/// <summary>
/// Kick from channel and kick from server share an identical list of nine parameters, starting with
/// the connection ID.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onClientKickFromChannelEvent_type(ulong serverConnectionHandlerID, ushort clientID, ulong oldChannelID, ulong newChannelID, int visibility, ushort kickerID, string kickerName, string kickerUniqueIdentifier, string kickMessage);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onClientKickFromServerEvent_type(ulong serverConnectionHandlerID, ushort clientID, ulong oldChannelID, ulong newChannelID, int visibility, ushort kickerID, string kickerName, string kickerUniqueIdentifier, string kickMessage);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onClientMoveEvent_type(ulong serverConnectionHandlerID, ushort clientID, ulong oldChannelID, ulong newChannelID, int visibility, string moveMessage);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onClientMoveMovedEvent_type(ulong serverConnectionHandlerID, ushort clientID, ulong oldChannelID, ulong newChannelID, int visibility, ushort moverID, string moverName, string moverUniqueIdentifier, string moveMessage);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onClientMoveSubscriptionEvent_type(ulong serverConnectionHandlerID, ushort clientID, ulong oldChannelID, ulong newChannelID, int visibility);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onClientMoveTimeoutEvent_type(ulong serverConnectionHandlerID, ushort clientID, ulong oldChannelID, ulong newChannelID, int visibility, string timeoutMessage);

/// <summary>
/// plaintext arrives as a managed string, but the result goes into native memory at encryptedText,
/// whose size in bytes comes in encryptedTextByteSize; the handler writes through the pointer, for
/// example with Marshal.Copy.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onClientPasswordEncryptEvent_type(ulong serverConnectionHandlerID, string plaintext, IntPtr encryptedText, int encryptedTextByteSize);

/// <summary>
/// errorNumber is unsigned while newStatus is signed; both arrive as given.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onConnectStatusChangeEvent_type(ulong serverConnectionHandlerID, int newStatus, uint errorNumber);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onConnectionInfoEvent_type(ulong serverConnectionHandlerID, ushort clientID);

/// <summary>
/// volume is by reference, so the value left in it when the handler returns is what the native
/// caller reads; distance is input only.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onCustom3dRolloffCalculationClientEvent_type(ulong serverConnectionHandlerID, ushort clientID, float distance, ref float volume);

/// <summary>
/// Same shape as the client rolloff callback, but keyed by a 64-bit waveHandle instead of a 16-bit
/// client ID.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onCustom3dRolloffCalculationWaveEvent_type(ulong serverConnectionHandlerID, ulong waveHandle, float distance, ref float volume);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onDelChannelEvent_type(ulong serverConnectionHandlerID, ulong channelID, ushort invokerID, string invokerName, string invokerUniqueIdentifier);

/// <summary>
/// samples points into native memory and is not copied; frameCount and channels describe it, and
/// edited, by reference, reports back to the caller.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onEditCapturedVoiceDataEvent_type(ulong serverConnectionHandlerID, IntPtr samples, int frameCount, int channels, ref int edited);

/// <summary>
/// SizeParamIndex counts from zero, so 3 takes channelSpeakerArray's length from the fourth
/// parameter, channels: with channels = 2 the marshaller builds a two-element uint array.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onEditMixedPlaybackVoiceDataEvent_type(ulong serverConnectionHandlerID, IntPtr samples, int frameCount, int channels, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] uint[] channelSpeakerArray, ref uint channelFillMask);

/// <summary>
/// Only the buffer pointer and its shape are passed; nothing goes back to the caller.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onEditPlaybackVoiceDataEvent_type(ulong serverConnectionHandlerID, ushort clientID, IntPtr samples, int frameCount, int channels);

/// <summary>
/// Here SizeParamIndex is 4 because clientID shifts the list by one: index 4 is again channels, so
/// the array length still equals the channel count.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onEditPostProcessVoiceDataEvent_type(ulong serverConnectionHandlerID, ushort clientID, IntPtr samples, int frameCount, int channels, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] uint[] channelSpeakerArray, ref uint channelFillMask);

/// <summary>
/// size and datetime are raw 64-bit values passed straight through from native code.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onFileInfoEvent_type(ulong serverConnectionHandlerID, ulong channelID, string name, ulong size, ulong datetime);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onFileListEvent_type(ulong serverConnectionHandlerID, ulong channelID, string path, string name, ulong size, ulong datetime, int type, ulong incompletesize, string returnCode);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onFileListFinishedEvent_type(ulong serverConnectionHandlerID, ulong channelID, string path);

/// <summary>
/// serverConnectionHandlerID comes last here, unlike the other callbacks that carry it, so handlers
/// cannot assume it is the first argument.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onFileTransferStatusEvent_type(ushort transferID, uint status, string statusMessage, ulong remotefileSize, ulong serverConnectionHandlerID);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onIgnoredWhisperEvent_type(ulong serverConnectionHandlerID, ushort clientID);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onNewChannelCreatedEvent_type(ulong serverConnectionHandlerID, ulong channelID, ulong channelParentID, ushort invokerID, string invokerName, string invokerUniqueIdentifier);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onNewChannelEvent_type(ulong serverConnectionHandlerID, ulong channelID, ulong channelParentID);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onPlaybackShutdownCompleteEvent_type(ulong serverConnectionHandlerID);

/// <summary>
/// One of the few callbacks with no connection ID; error comes first.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onProvisioningSlotRequestResultEvent_type(uint error, ulong requestHandle, string connectionKey);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onServerConnectionInfoEvent_type(ulong serverConnectionHandlerID);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onServerEditedEvent_type(ulong serverConnectionHandlerID, ushort editerID, string editerName, string editerUniqueIdentifier);

/// <summary>
/// error is a uint placed between strings; the order errorMessage, error, returnCode, extraMessage
/// must match the native call.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onServerErrorEvent_type(ulong serverConnectionHandlerID, string errorMessage, uint error, string returnCode, string extraMessage);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onServerProtocolVersionEvent_type(ulong serverConnectionHandlerID, int protocolVersion);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onServerStopEvent_type(ulong serverConnectionHandlerID, string shutdownMessage);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onServerUpdatedEvent_type(ulong serverConnectionHandlerID);

/// <summary>
/// Takes no connection ID; playOrCap is an int passed as given.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onSoundDeviceListChangedEvent_type(string modeID, int playOrCap);

/// <summary>
/// status and isReceivedWhisper arrive as ints, not bools, and are passed as received.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onTalkStatusChangeEvent_type(ulong serverConnectionHandlerID, int status, int isReceivedWhisper, ushort clientID);

/// <summary>
/// targetMode, toID and fromID are 16-bit values; the three strings are converted from native
/// pointers when the callback is invoked.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onTextMessageEvent_type(ulong serverConnectionHandlerID, ushort targetMode, ushort toID, ushort fromID, string fromName, string fromUniqueIdentifier, string message);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onUpdateChannelEditedEvent_type(ulong serverConnectionHandlerID, ulong channelID, ushort invokerID, string invokerName, string invokerUniqueIdentifier);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onUpdateChannelEvent_type(ulong serverConnectionHandlerID, ulong channelID);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onUpdateClientEvent_type(ulong serverConnectionHandlerID, ushort clientID);

/// <summary>
/// Carries no connection ID; logTime is a string, not a numeric timestamp like the ulong datetime
/// in the file callbacks.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void onUserLoggingMessageEvent_type(string logmessage, int logLevel, string logChannel, ulong logID, string logTime, string completeLogString);
