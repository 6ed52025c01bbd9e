/*
 * Six states numbered from 0, so UpdatedByAdmin is the default value.
 */
namespace Daldemex.JALVIREL.Shared.Enums;

public enum PaymentStatus
{
    UpdatedByAdmin,
    Waiting,
    Completed,
    Canceled,
    CanceledByUser,
    ChargeFailed
}
