/*
 * Links the data model tree (ISymbol) to the visual tree (BaseSymbol) and converts models to and
 * from XML. Both trees are flattened from their root in breadth-first order, and a node in one
 * tree is matched to the other by its position in those lists. That match holds only while both
 * trees have the same shape and child order. Serializer writes element names from runtime type
 * names, and Deserializer maps element names back to Model types by reflection. SerializerSymbol
 * and DeserializerSymbol build on these to save a node with its ancestors and later rebuild it in
 * place.
 */
#region using

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using TalmeRen.FormulaEditor.Bizlogic;
using TalmeRen.FormulaEditor.Interface;
using TalmeRen.FormulaEditor.Model;
using TalmeRen.FormulaEditor.Symbol;

#endregion

namespace TalmeRen.FormulaEditor.Utility
{
    public static class FormulaHelper
    {
        /// <summary>
        /// Flattens the whole tree containing math and returns the first node, in breadth-first
        /// order, whose caret anchors include math. Returns null when no node's anchors include it.
        /// </summary>
        public static ISymbol GetWhichContainsICaretAnchor(ISymbol math)
        {
            return ToMathTree(math).FirstOrDefault(m => m.GetCaretAnchors().Contains(math));
        }

        /// <summary>
        /// Finds the index of vath in its breadth-first visual list and returns the model at the
        /// same index in the main formula's list.
        /// </summary>
        public static ISymbol GetBaseModel(BaseSymbol vath, FormulaEditorContainer mathArea)
        {
            if (vath == null) return null;
            var vathTree = ToVathTree(vath);
            var mathTree = ToMathTree(mathArea.Data.MainFormula);
            // Lists of different lengths cannot be matched by position, so null is returned rather
            // than a mismatched node.
            if (vathTree.Count != mathTree.Count) return null;
            var index = vathTree.IndexOf(vath);
            return mathTree[index];
        }

        public static BaseSymbol GetBaseSymbol(ISymbol math, FormulaEditorContainer mathArea)
        {
            if (math == null) return null;
            var mathTree = ToMathTree(math);
            // The model list comes from whichever tree holds math, and the visual list comes from
            // the view's current root.
            var vathTree = ToVathTree(mathArea.FormulaView.GetVath());
            if (vathTree.Count != mathTree.Count) return null;
            var index = mathTree.IndexOf(math);
            return vathTree[index];
        }

        public static List<ISymbol> ToMathTree(ISymbol item)
        {
            // Climbs Father links first, so the list covers the whole tree whichever node is
            // passed in.
            var root = item;
            while (root.Father != null) root = root.Father;
            var resultList = new List<ISymbol>();
            var bufferList = new List<ISymbol> {root};

            // Breadth-first walk: the head of the queue is recorded and its children are appended
            // to the back. For example, a root with children A and B, where A has child C, yields
            // root, A, B, C.
            while (bufferList.Count > 0)
            {
                var model = bufferList[0];
                resultList.Add(model);
                bufferList.RemoveAt(0);
                bufferList.AddRange(model.Contents);
            }

            return resultList;
        }

        /// <summary>
        /// 将模型转换成列表，其中只有ICaretAnchor接口的实例对象
        /// </summary>
        public static List<ICaretAnchor> ToICaretAnchorTree(ISymbol item)
        {
            var root = item;
            while (root.Father != null) root = root.Father;
            var resultList = new List<ICaretAnchor>();
            var bufferList = new List<ISymbol> {root};

            while (bufferList.Count > 0)
            {
                var model = bufferList[0];
                var anchor = model as ICaretAnchor;
                if (anchor != null)
                {
                    resultList.Add(anchor);
                }
                bufferList.RemoveAt(0);
                // Children are inserted at the front rather than the back, which makes this a
                // depth-first pre-order walk. With root, children A and B, and C under A, the
                // visit order is root, A, C, B, and only the ICaretAnchor nodes among them are
                // kept.
                bufferList.InsertRange(0, model.Contents);
            }

            return resultList;
        }

        public static List<BaseSymbol> ToVathTree(BaseSymbol item)
        {
            var root = item;
            while (root.Father != null) root = root.Father;
            var resultList = new List<BaseSymbol>();
            var bufferList = new List<BaseSymbol> {root};
            // Same breadth-first order as ToMathTree, which is what lets the visual and model
            // lists be paired index by index.
            while (bufferList.Count > 0)
            {
                var model = bufferList[0];
                resultList.Add(model);
                bufferList.RemoveAt(0);
                bufferList.AddRange(model.Contents);
            }
            return resultList;
        }

        /// <summary>
        /// 将公式转换为xml
        /// </summary>
        public static string Serializer(ISymbol root)
        {
            var name = root.GetType().Name;

            // An InsertModel with no children becomes an empty element such as
            // <InsertModel></InsertModel>.
            if (root.Contents.Count == 0 && root is InsertModel)
            {
                return "<" + name + "></" + name + ">";
            }

            // These leaf models are written with their ToString text placed between the tags by
            // string.Format.
            if (root is StringModel || root is SvgModel|| root is CharModel)
            {
                return string.Format("<{0}>{1}</{2}>", name, root, name);
            }

            // Any other model recurses into each child in order and wraps the concatenated XML in
            // an element named after its type. attjoint stays empty, so no attributes are written.
            StringBuilder contentstr = new StringBuilder();
            foreach (ISymbol c in root.Contents)
            {
                contentstr.Append(Serializer(c));
            }
            var attjoint = new StringBuilder();
            string str = string.Format("<{0}{1}>{2}</{3}>", name, attjoint,contentstr,name);
            // Every plain <math> opening tag is replaced by the XML declaration followed by a math
            // tag carrying the MathML namespace.
            str = str.Replace("<math>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><math xmlns=\"http://www.w3.org/1998/Math/MathML\">");
            if (!(str.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>")) && str.StartsWith("<math xmlns=\"http://www.w3.org/1998/Math/MathML\">"))
            {
                str = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + str;
            }
            return str;
        }

        /// <summary>
        /// 将xml转义为数据模型
        /// </summary>
        public static BaseModel Deserializer(XElement root)
        {
            var name = root.Name.LocalName;
            //首字母转为大写
            name = char.ToUpper(name[0], CultureInfo.InvariantCulture) + name.Substring(1);
            // The element name with its first letter upper-cased, for example mainModel becoming
            // MainModel, is looked up in the TalmeRen.FormulaEditor.Model namespace. Type.GetType
            // with no assembly name searches only the calling assembly and the core library. Any
            // name it cannot resolve throws.
            var type = Type.GetType("TalmeRen.FormulaEditor.Model." + name);
            if (type == null) throw new InvalidOperationException("Type " + name + " has not yet been implemented.");
            //获取ISymbol子节点
            var children = root.Elements().ToList();

            BaseModel item;
            // The constructor is chosen by the number of child elements. None passes the element's
            // text, and one passes the deserialized child. Two or three try the matching
            // positional constructor first. More than three pass the whole list of children.
            switch (children.Count)
            {
                case 0:
                    // The as cast yields null for a resolved type that is not a BaseModel.
                    item = Activator.CreateInstance(type, root.Value) as BaseModel;
                    break;
                case 1:
                    var child = Deserializer(children.First());
                    // An InsertModel wrapping a single ICaretAnchor child is not created; the
                    // child itself takes its place.
                    item = type==typeof(InsertModel)&& child is ICaretAnchor ? child : Activator.CreateInstance(type, child) as BaseModel;
                    break;
                default:
                    var tempList = children.Select(Deserializer).ToList();
                    switch (tempList.Count)
                    {
                        case 2:
                            // Any exception, including one caused by a missing two-argument
                            // constructor, sends creation to the constructor that takes the list.
                            try
                            {
                                item = Activator.CreateInstance(type, tempList[0], tempList[1]) as BaseModel;
                            }
                            catch
                            {
                                item = Activator.CreateInstance(type, tempList) as BaseModel;
                            }
                            break;
                        case 3:
                            try
                            {
                                item = Activator.CreateInstance(type, tempList[0], tempList[1],tempList[2]) as BaseModel;
                            }
                            catch
                            {
                                item = Activator.CreateInstance(type, tempList) as BaseModel;
                            }
                            break;
                        default:
                            item = Activator.CreateInstance(type, tempList) as BaseModel;
                            break;
                    }
                    break;
            }
            return item;
        }


        /// <summary>
        /// 符号对象序列化为数据记录
        /// </summary>
        public static PositionRecord SerializerSymbol(ISymbol root)
        {
            // Records this node's XML and, recursively, one record for each ancestor up to the
            // root. Each father record's content is the full XML of that ancestor, which contains
            // this node's XML.
            var result = new PositionRecord();
            var sym = root;
            result.content = Serializer(sym);
            if (sym.Father!=null)
            {
                result.father = SerializerSymbol(sym.Father);
            }
            return result;
        }
        /// <summary>
        /// 数据记录反序列化为符号对象
        /// </summary>
        public static ISymbol DeserializerSymbol(PositionRecord record)
        {
            // The saved node is rebuilt first, from its own XML.
            var root = XElement.Parse(record.content, LoadOptions.PreserveWhitespace);
            var item = Deserializer(root);
            var old = record.content;
            var @new = @"<MainModel></MainModel>";
            var i = 0;
            var r = record;
            // Walks up the ancestor records. At each level, the first copy of the child's original
            // XML inside the parent is swapped for the already edited child text, starting with an
            // empty MainModel in place of the saved node. Example:
            // <InsertModel><CharModel>x</CharModel></InsertModel> becomes
            // <InsertModel><MainModel></MainModel></InsertModel>. The content fields of the
            // ancestor records are overwritten in place.
            while (r.father != null)
            {
                i++;
                r = r.father;
                var o = r.content;
                // Plain string matching is used, and only the first copy of the child XML inside
                // the parent is replaced.
                var at = r.content.IndexOf(old, StringComparison.Ordinal);
                r.content = at < 0 ? r.content : r.content.Remove(at, old.Length).Insert(at, @new);
                @new = r.content;
                old = o;
            }
            // The whole root tree is rebuilt, and the MainModel placeholder inside it is then
            // replaced by the node rebuilt above.
            var rootarea = XElement.Parse(r.content, LoadOptions.PreserveWhitespace);
            var areamodel = Deserializer(rootarea);
            return FindMainModel(areamodel, item);
        }

        /// <summary>
        /// Searches models depth-first for a MainModel and puts replace in that placeholder's slot
        /// in its Father's Contents, re-pointing replace.Father. Every child visited needs a
        /// non-null Father. Returns replace in every case, whether or not a placeholder was found.
        /// </summary>
        private static ISymbol FindMainModel(ISymbol models, ISymbol replace)
        {
            foreach (var c in models.Contents)
            {
                if (c is MainModel)
                {
                    var index = c.Father.Contents.IndexOf(c);
                    c.Father.Contents[index] = replace;
                    replace.Father = c.Father;
                    break;
                }
                else if (c.Contents.Count>0)
                {
                    var child=FindMainModel(c, replace);
                    if (child!=null&&child is MainModel)
                    {
                        var index = c.Father.Contents.IndexOf(c);
                        c.Father.Contents[index] = replace;
                        replace.Father = c.Father;
                        break;
                    }
                }
            }
            return replace;
        }
    }
}
