/*
 * Checks that formula-editor XML and the model tree convert both ways without change. Deserializer
 * builds a MainModel tree whose nodes keep children in Contents and point back through Father, and
 * Serializer must return the exact input text. SerializerSymbol and DeserializerSymbol record one
 * row and rebuild it; the tests climb Father links from the rebuilt row to reach the root and
 * compare the whole formula.
 */
using System.Xml.Linq;
using TalmeRen.FormulaEditor.Model;
using TalmeRen.FormulaEditor.Utility;
using Xunit;

namespace TalmeRen.Tests.FormulaEditor
{
    public class FormulaXmlTests
    {
        // Templates as MathFormulaWinBizlogic offers them: fractions, powers, roots, pictures and
        // a three-part symbol.
        [Theory]
        [InlineData("<MainModel><InsertModel><FracModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>b</StringModel></InsertModel></FracModel><StringModel>=</StringModel><FracModel><InsertModel><StringModel>a</StringModel><CharModel>×</CharModel><StringModel>m</StringModel></InsertModel><InsertModel><StringModel>b</StringModel><CharModel>×</CharModel><StringModel>m</StringModel></InsertModel></FracModel></InsertModel></MainModel>")]
        [InlineData("<MainModel><InsertModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>-</StringModel><StringModel>n</StringModel></InsertModel></SupModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>1</StringModel></InsertModel><InsertModel><SupModel><InsertModel><StringModel>a</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SupModel></InsertModel></FracModel></InsertModel></MainModel>")]
        [InlineData("<MainModel><InsertModel><SubModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel></InsertModel><InsertModel><StringModel>a</StringModel></InsertModel></SubModel><SqrtXModel><InsertModel><StringModel>M</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></SqrtXModel><SvgModel>drawingImage_icon_bdfh4</SvgModel><FracModel><InsertModel><StringModel>1</StringModel></InsertModel><InsertModel><StringModel>n</StringModel></InsertModel></FracModel></InsertModel></MainModel>")]
        [InlineData("<MainModel><InsertModel><SupsubModel><InsertModel><CharModel> </CharModel></InsertModel><InsertModel><StringModel>x</StringModel><SvgModel>drawingImage_icon_ysjt2</SvgModel><StringModel>0</StringModel></InsertModel><InsertModel><StringModel>l</StringModel><StringModel>i</StringModel><StringModel>m</StringModel></InsertModel></SupsubModel><SqrtModel><InsertModel><StringModel>e</StringModel></InsertModel></SqrtModel></InsertModel></MainModel>")]
        [InlineData("<MainModel><InsertModel></InsertModel></MainModel>")]
        public void TemplateFormulaRoundTrips(string xml)
        {
            // PreserveWhitespace keeps the single space inside the CharModel of the limit
            // template; parsed without options, that whitespace-only text would be dropped and the
            // output would no longer match.
            var model = FormulaHelper.Deserializer(XElement.Parse(xml, LoadOptions.PreserveWhitespace));

            Assert.IsType<MainModel>(model);
            // The comparison is on the full string, so any added attribute, whitespace or
            // reordered child fails the test; the last template covers an empty row.
            Assert.Equal(xml, FormulaHelper.Serializer(model));
        }

        [Fact]
        public void CaretRowSurvivesTheUndoRecord()
        {
            const string xml = "<MainModel><InsertModel><StringModel>x</StringModel><FracModel><InsertModel><StringModel>1</StringModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></FracModel></InsertModel></MainModel>";
            var root = FormulaHelper.Deserializer(XElement.Parse(xml));
            // Contents[0] is the row under MainModel, its Contents[1] is the FracModel after x,
            // and that node's Contents[1] is the denominator row.
            var denominator = root.Contents[0].Contents[1].Contents[1];

            // Undo and redo store the caret's row this way and rebuild the whole formula from it.
            var record = FormulaHelper.SerializerSymbol(denominator);
            // The returned node is the rebuilt row itself, not the root; its Father chain leads up
            // to a new MainModel.
            var restored = FormulaHelper.DeserializerSymbol(record);

            var restoredRoot = restored;
            while (restoredRoot.Father != null)
            {
                restoredRoot = restoredRoot.Father;
            }
            Assert.Equal(xml, FormulaHelper.Serializer(restoredRoot));
            // Same checks identity: the restored row must be the very node at the denominator's
            // position in the rebuilt tree, not a detached copy.
            Assert.Same(restoredRoot.Contents[0].Contents[1].Contents[1], restored);
        }

        [Fact]
        public void UndoRecordKeepsAnIdenticalSiblingRow()
        {
            // Numerator and denominator are both "1", so the caret row's XML occurs twice in its
            // parent.
            const string xml = "<MainModel><InsertModel><FracModel><InsertModel><StringModel>1</StringModel></InsertModel><InsertModel><StringModel>1</StringModel></InsertModel></FracModel></InsertModel></MainModel>";
            var root = FormulaHelper.Deserializer(XElement.Parse(xml));
            // Here the FracModel is the row's first item, so Contents[0].Contents[0].Contents[1]
            // is the denominator, whose XML equals the numerator's.
            var denominator = root.Contents[0].Contents[0].Contents[1];

            var restored = FormulaHelper.DeserializerSymbol(FormulaHelper.SerializerSymbol(denominator));

            var restoredRoot = restored;
            while (restoredRoot.Father != null)
            {
                restoredRoot = restoredRoot.Father;
            }
            // The rebuilt formula must still hold both the numerator and the denominator exactly
            // as before.
            Assert.Equal(xml, FormulaHelper.Serializer(restoredRoot));
        }
    }
}
