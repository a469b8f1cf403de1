/*
 * Implementers expose a read-write StrRightImagePath string property.
 */
namespace TalmeRen.Entity.Elements.Game.InterFace
{
    public interface IAnswerImage
    {
        string StrRightImagePath { get; set; }
    }
}
