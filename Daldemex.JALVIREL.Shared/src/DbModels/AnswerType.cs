/*
 * Five answer options numbered implicitly from 0 (For) to 4 (ABSENT).
 */
namespace Daldemex.JALVIREL.Shared.DbModels;

public enum AnswerType
{
    For,
    Against, 
    Hold,
    NoAnswer, 
    ABSENT
}
