/// <summary>
/// 事件名称: each value is its own name, so Lua sends the same text through SendCommandByLua.
/// </summary>
public class EventMessageDefine
{
    public const string SEND_COMMAND2APP_BY_LUA = "SEND_COMMAND2APP_BY_LUA";
    public const string CAMERA_SWITCH = "CAMERA_SWITCH";
    public const string LUA_DELAY_INVOKE = "LUA_DELAY_INVOKE";
    public const string LUA_DELAY_INVOKE_CANCEL = "LUA_DELAY_INVOKE_CANCEL";
    public const string GYRO_DROID_START = "GYRO_DROID_START";
    public const string CAMERA_ENABLE = "CAMERA_ENABLE";
    public const string TRACKER_ENABLE = "TRACKER_ENABLE";
    public const string LUA_LOAD_SERVER_URL_IMAGE_TEXTURE = "LUA_LOAD_SERVER_URL_IMAGE_TEXTURE";
    public const string LUA_LOAD_ARIMAGE_TEXURE = "LUA_LOAD_ARIMAGE_TEXURE";
}
