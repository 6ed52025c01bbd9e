/*
 * Names each popup variant with implicit values from 0 (GroupEdit) upward, so the default is
 * GroupEdit, not Empty.
 */
namespace Daldemex.JALVIREL.Shared.Enums;

public enum PopupType
{
    GroupEdit,
    GroupDelete,
    GroupEditUser,
    GroupDeleteUser,
    MeetingEdit,
    PointDelete,
    VotingShowOnly,
    VotingShow,
    VotingEdit,
    VotingDelete,
    VotingFinished,
    ResourceEdit,
    ResourceDelete,
    SubscriptionEdit,
    SubscriptionDelete,
    AdminEdit,
    AdminDelete,
    ImportUsers,
    MessageDelete,
    MessageEdit,
    MessageAttachmentEdit,
    MessageAttachmentDelete,
    Logout,
    DeviceEdit,
    DeviceDelete,
    CardEdit,
    CardDelete,
    VisonicSettings,
    AddGroupQuestion,
    GuestsList,
    ClientEdit,
    ClientDelete,
    UserSettings,
    /// <summary>
    /// Empty is 33 and comes last, so inserting any member above it changes its value.
    /// </summary>
    Empty,
}
