/*
 * Internal copies of the Windows Core Audio endpoint role and data-flow enums, each ending with a
 * count member.
 */
namespace ScreenRecorder.Utility
{
    enum ERole
    {
        eConsole = 0,
        eMultimedia = 1,
        eCommunications = 2,
        ERole_enum_count = 3
    }

    enum EDataFlow
    {
        eRender = 0,
        eCapture = 1,
        eAll = 2,
        EDataFlow_enum_count = 3
    }
}
