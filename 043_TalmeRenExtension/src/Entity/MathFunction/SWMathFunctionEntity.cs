/*
 * An entity holding a FuncManager that starts empty; Clone builds a new entity with the result of
 * FuncManager.Clone() and a fresh ID.
 */
using TalmeRen.Entity.Extension;
using TalmeRen.Extension.Controls.MathFunction;
using System;

namespace TalmeRen.Extension.Entity.MathFunction
{
    public class SWMathFunctionEntity : SWExtensionBase
    {
        public override SWExtensionBase Clone()
        {
            SWMathFunctionEntity swfunc = new SWMathFunctionEntity();
            swfunc.funcManager = this.funcManager.Clone();
            swfunc.ID = Guid.NewGuid();
            return swfunc;
        }

        public FuncManager funcManager = new FuncManager();
    }
}
