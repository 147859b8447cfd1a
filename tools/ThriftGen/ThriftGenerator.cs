// ThriftGen: a build-time generator that turns the Thrift IDL files given to the compiler as
// AdditionalFiles (*.thrift) into C# classes shaped like the hand-written QuavaRix classes:
// private fields _Name, a private Isset struct, properties whose setters mark __isset, and
// Read(TProtocol ip) / Write(TProtocol op) over the old synchronous Thrift API.
//
// The IDL subset it reads:
//   namespace csharp QuavaRix.Blueprint       the C# namespace of what the file declares
//   include "other.thrift"                    accepted; names resolve across all files anyway
//   typedef i64 DateTime                      DateTime and TimeSpan are built in: System.DateTime and
//                                             System.TimeSpan in C#, i64 ticks on the wire
//                                             (new DateTime(ReadI64()) / .Ticks)
//   typedef i32 Ref                           any other typedef is a plain alias
//   enum Gender { Undefined = 0, Male = 1 }   a C# enum with explicit values (missing ones count on)
//   struct X { 1: optional i32 Count = 5 }    a class; optional/required are read and ignored; a
//                                             default is set through the setter, so it is sent
//   struct X (cs.base = "ReqBase") { ... }    its C# bases, after the name or after the closing
//                                             brace; TBase is added when missing, so "ReqBase"
//                                             gives ": ReqBase, TBase"
//   (cs.attribute = "Flags")                  after a struct, enum or field: a C# attribute on it
//   (cs.indexer)                              after a map field: a get-only this[key] indexer
//   /// text  or  /** text */                 a doc comment: /// <summary> on the class/property
// Types: bool, byte and i8 (sbyte), i16 (short), i32 (int), i64 (long), double, float (a double
// on the wire, since Thrift has no float, for fields the callers use as float), string,
// binary (byte[]), list<T> (List<T>), set<T> (Thrift.Collections.THashSet<T>), map<K,V>
// (Dictionary<K,V>), and named types, plain or qualified (Direction, Blueprint.Direction,
// QuavaRix.Blueprint.Direction). A name is looked up in the file's namespace and its parents, then
// in every IDL file's namespace; it may name a type that the compilation already holds, whose kind
// (enum or class) decides the code. Classes are partial, so a hand-written part can add members.
// Write sends a field only when its setter has run; strings, binaries, structs and containers
// only when non-null, strings and containers only when non-empty, as the first commit does.
// IDL errors are compiler errors at the file and line: TG001 (syntax), TG002 (names and types).
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;

namespace ThriftGen
{
    [Generator(LanguageNames.CSharp)]
    public sealed class ThriftGenerator : IIncrementalGenerator
    {
        static readonly DiagnosticDescriptor Syntax = new DiagnosticDescriptor("TG001",
            "Thrift IDL syntax error", "{0}", "ThriftGen", DiagnosticSeverity.Error, true);
        static readonly DiagnosticDescriptor Meaning = new DiagnosticDescriptor("TG002",
            "Thrift IDL error", "{0}", "ThriftGen", DiagnosticSeverity.Error, true);

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider
                .Where(t => t.Path.EndsWith(".thrift", StringComparison.OrdinalIgnoreCase))
                .Select((t, ct) => Parser.ParseFile(t.Path, t.GetText(ct)?.ToString() ?? ""))
                .Collect();
            context.RegisterSourceOutput(files.Combine(context.CompilationProvider), (spc, input) => Run(spc, input.Left, input.Right));
        }

        static void Run(SourceProductionContext spc, ImmutableArray<IdlFile> files, Compilation comp)
        {
            var decls = new Dictionary<string, Decl>();
            // Generated file names must differ in more than letter case.
            var fileNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var f in files.OrderBy(x => x.Path, StringComparer.Ordinal))
            {
                if (f.Error != null)
                {
                    spc.ReportDiagnostic(At(Syntax, f.Path, f.Error));
                }
                foreach (var d in f.Decls)
                {
                    string full = Writer.Join(d.Ns, d.Name);
                    if (decls.TryGetValue(full, out var old))
                    {
                        spc.ReportDiagnostic(At(Meaning, d.Path, new IdlError(d.Line, full + " is declared twice (also in " + old.Path + ")")));
                        continue;
                    }
                    if (!fileNames.Add(full))
                    {
                        spc.ReportDiagnostic(At(Meaning, d.Path, new IdlError(d.Line, full + " differs from another declaration only in letter case")));
                        continue;
                    }
                    decls[full] = d;
                }
            }
            var namespaces = decls.Values.Select(d => d.Ns).Distinct().ToList();
            foreach (var d in decls.Values.Where(x => x.Kind != "typedef"))
            {
                try
                {
                    spc.AddSource(Writer.Join(d.Ns, d.Name) + ".g.cs", new Writer(decls, namespaces, comp, d).Generate());
                }
                catch (IdlError e)
                {
                    spc.ReportDiagnostic(At(Meaning, d.Path, e));
                }
            }
        }

        static Diagnostic At(DiagnosticDescriptor d, string path, IdlError e)
        {
            var pos = new LinePosition(Math.Max(e.Line - 1, 0), 0);
            return Diagnostic.Create(d, Location.Create(path, new TextSpan(0, 0), new LinePositionSpan(pos, pos)), e.Message);
        }
    }

    sealed class IdlError(int line, string message) : Exception(message)
    {
        public readonly int Line = line;
    }

    // ---- What the parser builds ----

    sealed class Tok
    {
        public char Kind; // i: name, n: number, s: string, p: punctuation, e: end of file
        public string Text, Doc;
        public int Line;
    }

    sealed class TypeRef
    {
        public string Name;
        public TypeRef[] Args;
        public int Line;
    }

    sealed class RType
    {
        public string Kind; // Bool Byte I16 I32 I64 Double String Binary Ticks Enum Struct List Set Map
        public string Cs, Wire; // the C# type, and the TType member it travels as
        public RType A, B;      // a container's element, or its key and value
    }

    sealed class Field
    {
        public int Id, Line;
        public string Name, Doc;
        public TypeRef Type;
        public RType R;
        public Tok Default;
        public Dictionary<string, string> Ann;
    }

    sealed class Decl
    {
        public string Kind, Name, Ns, Path, Doc; // Kind: struct, enum or typedef
        public int Line;
        public TypeRef Alias;
        public Dictionary<string, string> Ann = new Dictionary<string, string>();
        public List<Field> Fields = new List<Field>();
        public List<Tuple<string, int, string>> Members = new List<Tuple<string, int, string>>(); // name, value, doc
    }

    sealed class IdlFile
    {
        public string Path;
        public IdlError Error;
        public List<Decl> Decls = new List<Decl>();
    }

    // ---- Tokenizer and parser ----

    sealed class Parser
    {
        List<Tok> toks;
        int pos;
        IdlFile file;
        string ns = "";

        public static IdlFile ParseFile(string path, string text)
        {
            var f = new IdlFile { Path = path };
            try
            {
                new Parser { toks = Lex(text), file = f }.ParseAll();
            }
            catch (IdlError e)
            {
                f.Error = e;
                f.Decls.Clear();
            }
            return f;
        }

        static bool At(string s, int i, string word) => string.CompareOrdinal(s, i, word, 0, word.Length) == 0;

        static List<Tok> Lex(string s)
        {
            var toks = new List<Tok>();
            var doc = new List<string>();
            int i = 0, line = 1;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c))
                {
                    line += c == '\n' ? 1 : 0;
                    i++;
                }
                else if (c == '#' || At(s, i, "//"))
                {
                    int end = s.IndexOf('\n', i) < 0 ? s.Length : s.IndexOf('\n', i);
                    if (At(s, i, "///"))
                    {
                        doc.Add(s.Substring(i + 3, end - i - 3).Trim());
                    }
                    i = end;
                }
                else if (At(s, i, "/*"))
                {
                    int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    if (end < 0)
                    {
                        throw new IdlError(line, "a /* comment is not closed");
                    }
                    string body = s.Substring(i + 2, end - i - 2);
                    if (body.StartsWith("*", StringComparison.Ordinal))
                    {
                        doc.AddRange(body.Substring(1).Split('\n').Select(l => l.Trim().TrimStart('*').Trim()).Where(l => l.Length > 0));
                    }
                    line += body.Count(ch => ch == '\n');
                    i = end + 2;
                }
                else
                {
                    var t = new Tok { Line = line, Doc = doc.Count > 0 ? string.Join("\n", doc) : null };
                    doc.Clear();
                    if (c == '"' || c == '\'')
                    {
                        int end = s.IndexOf(c, i + 1);
                        if (end < 0 || s.IndexOf('\n', i, end - i) >= 0)
                        {
                            throw new IdlError(line, "a string is not closed on its line");
                        }
                        t.Kind = 's';
                        t.Text = s.Substring(i + 1, end - i - 1);
                        i = end + 1;
                    }
                    else
                    {
                        bool name = char.IsLetter(c) || c == '_';
                        bool number = char.IsDigit(c) || ((c == '-' || c == '+') && i + 1 < s.Length && char.IsDigit(s[i + 1]));
                        if (!name && !number && "{}()<>,;:=[]*".IndexOf(c) < 0)
                        {
                            throw new IdlError(line, "unexpected character '" + c + "'");
                        }
                        int end = i + 1;
                        while ((name || number) && end < s.Length && (char.IsLetterOrDigit(s[end]) || s[end] == '_' || s[end] == '.'))
                        {
                            end++;
                        }
                        t.Kind = name ? 'i' : number ? 'n' : 'p';
                        t.Text = s.Substring(i, end - i);
                        i = end;
                    }
                    toks.Add(t);
                }
            }
            toks.Add(new Tok { Kind = 'e', Text = "the end of the file", Line = line });
            return toks;
        }

        Tok Peek => toks[pos];

        Tok Next() => Peek.Kind == 'e' ? Peek : toks[pos++];

        bool Accept(string text)
        {
            bool ok = Peek.Kind != 's' && Peek.Text == text;
            pos += ok ? 1 : 0;
            return ok;
        }

        IdlError Err(string message) => new IdlError(Peek.Line, message + ", found '" + Peek.Text + "'");

        void Expect(string text)
        {
            if (!Accept(text))
            {
                throw Err("expected '" + text + "'");
            }
        }

        Tok Name(bool dotted = false)
        {
            if (Peek.Kind != 'i' || (!dotted && Peek.Text.Contains(".")))
            {
                throw Err("expected a name");
            }
            return Next();
        }

        void Separator() => _ = Accept(",") || Accept(";");

        void ParseAll()
        {
            while (Peek.Kind != 'e')
            {
                Tok k = Name();
                if (k.Text == "namespace")
                {
                    string scope = Next().Text, name = Name(true).Text;
                    ns = scope == "csharp" || scope == "netstd" || (scope == "*" && ns == "") ? name : ns;
                    Annotations();
                }
                else if (k.Text == "include" || k.Text == "cpp_include")
                {
                    if (Next().Kind != 's')
                    {
                        throw new IdlError(k.Line, k.Text + " takes a quoted file name");
                    }
                }
                else if (k.Text == "typedef")
                {
                    var alias = Type();
                    NewDecl(k).Alias = alias;
                    Annotations();
                    Separator();
                }
                else if (k.Text == "enum")
                {
                    Enum(NewDecl(k));
                }
                else if (k.Text == "struct" || k.Text == "union" || k.Text == "exception")
                {
                    Struct(NewDecl(k));
                }
                else
                {
                    throw new IdlError(k.Line, "expected namespace, include, typedef, enum or struct, found '" + k.Text + "'");
                }
            }
        }

        Decl NewDecl(Tok k)
        {
            string kind = k.Text == "typedef" || k.Text == "enum" ? k.Text : "struct";
            var d = new Decl { Kind = kind, Name = Name().Text, Ns = ns, Path = file.Path, Line = k.Line, Doc = k.Doc };
            file.Decls.Add(d);
            return d;
        }

        void Enum(Decl d)
        {
            Expect("{");
            int next = 0;
            while (!Accept("}"))
            {
                Tok m = Name();
                int value = Accept("=") ? Int(Next()) : next;
                if (d.Members.Any(x => x.Item1 == m.Text))
                {
                    throw new IdlError(m.Line, "enum member '" + m.Text + "' is listed twice");
                }
                d.Members.Add(Tuple.Create(m.Text, value, m.Doc));
                next = value + 1;
                Annotations();
                Separator();
            }
            d.Ann = Annotations();
            Separator();
        }

        void Struct(Decl d)
        {
            d.Ann = Annotations();
            Expect("{");
            while (!Accept("}"))
            {
                if (Peek.Kind != 'n')
                {
                    throw Err("a field starts with its id, as in '1: i32 Count'");
                }
                var f = new Field { Doc = Peek.Doc, Line = Peek.Line, Id = Int(Next()) };
                Expect(":");
                _ = Accept("required") || Accept("optional");
                f.Type = Type();
                f.Name = Name().Text;
                f.Default = Accept("=") ? Next() : null;
                if (f.Default != null && f.Default.Kind != 'n' && f.Default.Kind != 's' && f.Default.Kind != 'i')
                {
                    throw new IdlError(f.Line, "expected a default value after '='");
                }
                f.Ann = Annotations();
                Separator();
                if (d.Fields.Any(x => x.Id == f.Id || x.Name == f.Name))
                {
                    throw new IdlError(f.Line, "field id " + f.Id + " or name '" + f.Name + "' is used twice in " + d.Name);
                }
                d.Fields.Add(f);
            }
            foreach (var a in Annotations())
            {
                d.Ann[a.Key] = a.Value;
            }
            Separator();
        }

        TypeRef Type()
        {
            Tok n = Name(true);
            var t = new TypeRef { Name = n.Text, Line = n.Line };
            if (n.Text == "list" || n.Text == "set" || n.Text == "map")
            {
                Expect("<");
                t.Args = new[] { Type() };
                if (n.Text == "map")
                {
                    Expect(",");
                    t.Args = new[] { t.Args[0], Type() };
                }
                Expect(">");
            }
            Annotations();
            return t;
        }

        Dictionary<string, string> Annotations()
        {
            var a = new Dictionary<string, string>();
            if (Accept("("))
            {
                while (!Accept(")"))
                {
                    string key = Name(true).Text;
                    a[key] = "true";
                    if (Accept("="))
                    {
                        if (Peek.Kind != 's')
                        {
                            throw Err("an annotation's value is a quoted string");
                        }
                        a[key] = Next().Text;
                    }
                    Separator();
                }
            }
            return a;
        }

        static int Int(Tok t)
        {
            string s = t.Text.TrimStart('-', '+');
            bool hex = s.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
            var style = hex ? System.Globalization.NumberStyles.HexNumber : System.Globalization.NumberStyles.None;
            if (t.Kind != 'n' || !int.TryParse(hex ? s.Substring(2) : s, style, null, out int v))
            {
                throw new IdlError(t.Line, "expected a whole number, found '" + t.Text + "'");
            }
            return t.Text.StartsWith("-", StringComparison.Ordinal) ? -v : v;
        }
    }

    // ---- Name resolution and C# output ----

    sealed class Writer(Dictionary<string, Decl> decls, List<string> namespaces, Compilation comp, Decl decl)
    {
        static readonly Dictionary<string, string[]> Base = new Dictionary<string, string[]>
        {
            { "bool", new[] { "Bool", "bool", "Bool" } },
            { "byte", new[] { "Byte", "sbyte", "Byte" } },
            { "i8", new[] { "Byte", "sbyte", "Byte" } },
            { "i16", new[] { "I16", "short", "I16" } },
            { "i32", new[] { "I32", "int", "I32" } },
            { "i64", new[] { "I64", "long", "I64" } },
            { "double", new[] { "Double", "double", "Double" } },
            { "float", new[] { "Float", "float", "Double" } },
            { "string", new[] { "String", "string", "String" } },
            { "binary", new[] { "Binary", "byte[]", "String" } },
        };

        readonly StringBuilder sb = new StringBuilder();
        int depth, caseDepth = -1, tmp;

        public static string Join(string ns, string name) => ns == "" ? name : ns + "." + name;

        RType Resolve(TypeRef t, string ns, int hops = 0)
        {
            if (Base.TryGetValue(t.Name, out var b))
            {
                return new RType { Kind = b[0], Cs = b[1], Wire = b[2] };
            }
            if (t.Args != null)
            {
                var a = Resolve(t.Args[0], ns, hops);
                var v = t.Args.Length > 1 ? Resolve(t.Args[1], ns, hops) : null;
                string cs = t.Name == "list" ? "List<" + a.Cs + ">" : t.Name == "set" ? "THashSet<" + a.Cs + ">" : "Dictionary<" + a.Cs + ", " + v.Cs + ">";
                string kind = char.ToUpperInvariant(t.Name[0]) + t.Name.Substring(1);
                return new RType { Kind = kind, Cs = cs, Wire = kind, A = a, B = v };
            }
            if (t.Name == "DateTime" || t.Name == "System.DateTime" || t.Name == "TimeSpan" || t.Name == "System.TimeSpan")
            {
                return new RType { Kind = "Ticks", Cs = t.Name.Replace("System.", ""), Wire = "I64" };
            }
            var hits = Scope(ns).Select(s => Join(s, t.Name)).Where(Exists).Take(1).ToList();
            if (hits.Count == 0)
            {
                hits = namespaces.Except(Scope(ns)).Select(s => Join(s, t.Name)).Where(Exists).ToList();
            }
            if (hits.Count != 1)
            {
                throw new IdlError(t.Line, hits.Count == 0
                    ? "type '" + t.Name + "' is declared neither in an IDL file nor in the compilation"
                    : "type '" + t.Name + "' is ambiguous: " + string.Join(", ", hits));
            }
            string typeNs, name;
            bool isEnum;
            if (decls.TryGetValue(hits[0], out var d))
            {
                if (d.Kind == "typedef")
                {
                    return hops < 20 ? Resolve(d.Alias, d.Ns, hops + 1) : throw new IdlError(t.Line, "typedef '" + t.Name + "' refers to itself");
                }
                typeNs = d.Ns;
                name = d.Name;
                isEnum = d.Kind == "enum";
            }
            else
            {
                var sym = comp.GetTypeByMetadataName(hits[0]);
                typeNs = sym.ContainingNamespace.IsGlobalNamespace ? "" : sym.ContainingNamespace.ToDisplayString();
                name = sym.Name;
                isEnum = sym.TypeKind == TypeKind.Enum;
            }
            // A type of the class's own namespace goes by its plain name, any other by its full name.
            string csName = typeNs == decl.Ns ? name : "global::" + Join(typeNs, name);
            return new RType { Kind = isEnum ? "Enum" : "Struct", Cs = csName, Wire = isEnum ? "I32" : "Struct" };
        }

        bool Exists(string full) => decls.ContainsKey(full) || comp.GetTypeByMetadataName(full) != null;

        static IEnumerable<string> Scope(string ns)
        {
            for (string s = ns; s != ""; s = s.Contains(".") ? s.Substring(0, s.LastIndexOf('.')) : "")
            {
                yield return s;
            }
            yield return "";
        }

        // Appends lines of C#, indenting by the braces that stand alone on a line and by case labels.
        void W(string text)
        {
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                bool label = line.StartsWith("case ", StringComparison.Ordinal) || line == "default:";
                if ((label || line == "}") && caseDepth == depth)
                {
                    depth--;
                    caseDepth = -1;
                }
                depth -= line == "}" ? 1 : 0;
                sb.Append(line.Length == 0 ? "" : new string(' ', 4 * depth) + line).Append('\n');
                depth += line == "{" || label ? 1 : 0;
                caseDepth = label ? depth : caseDepth;
            }
        }

        void DocAndAttribute(string doc, Dictionary<string, string> ann)
        {
            if (doc != null)
            {
                var lines = doc.Split('\n').Select(l => ("/// " + l.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;")).TrimEnd());
                W("/// <summary>\n" + string.Join("\n", lines) + "\n/// </summary>");
            }
            if (ann.TryGetValue("cs.attribute", out string a))
            {
                W("[" + a + "]");
            }
        }

        public string Generate()
        {
            W("// <auto-generated/> by ThriftGen from " + System.IO.Path.GetFileName(decl.Path) + "\n#pragma warning disable");
            W("using System;\nusing System.Collections.Generic;\nusing Thrift.Collections;\nusing Thrift.Protocol;\n"
                + (decl.Ns == "" ? "" : "\nnamespace " + decl.Ns + "\n{"));
            DocAndAttribute(decl.Doc, decl.Ann);
            if (decl.Kind == "enum")
            {
                W("public enum " + decl.Name + "\n{");
                foreach (var m in decl.Members)
                {
                    DocAndAttribute(m.Item3, new Dictionary<string, string>());
                    W(m.Item1 + " = " + m.Item2 + (m == decl.Members.Last() ? "" : ","));
                }
                W("}");
            }
            else
            {
                Struct();
            }
            W(decl.Ns == "" ? "" : "}");
            return sb.ToString();
        }

        void Struct()
        {
            foreach (var f in decl.Fields)
            {
                f.R = Resolve(f.Type, decl.Ns);
            }
            string bases = decl.Ann.TryGetValue("cs.base", out string b) ? (b.Split(',').Any(x => x.Trim() == "TBase") ? b : b + ", TBase") : "TBase";
            W($"public partial class {decl.Name} : {bases}\n{{");
            foreach (var f in decl.Fields)
            {
                W($"private {f.R.Cs} _{f.Name};");
            }
            W("private Isset __isset;");
            if (decl.Fields.Any(f => f.Default != null))
            {
                // A default goes through the setter, so it counts as set and is written.
                W($"\npublic {decl.Name}()\n{{");
                foreach (var f in decl.Fields.Where(x => x.Default != null))
                {
                    W($"this.{f.Name} = {Const(f)};");
                }
                W("}");
            }
            foreach (var f in decl.Fields)
            {
                W("");
                DocAndAttribute(f.Doc, f.Ann);
                W($"public {f.R.Cs} {f.Name}\n{{\nget\n{{\nreturn _{f.Name};\n}}");
                W($"set\n{{\n__isset.{f.Name} = true;\nthis._{f.Name} = value;\n}}\n}}");
            }
            foreach (var f in decl.Fields.Where(x => x.Ann.ContainsKey("cs.indexer")))
            {
                if (f.R.Kind != "Map")
                {
                    throw new IdlError(f.Line, "cs.indexer is for a map field");
                }
                W($"\npublic {f.R.B.Cs} this[{f.R.A.Cs} key]\n{{\nget\n{{\n{f.R.B.Cs} ret;");
                W($"{f.Name}.TryGetValue(key, out ret);\nreturn ret;\n}}\n}}");
            }
            Read();
            Write();
            W("\nprivate struct Isset\n{");
            foreach (var f in decl.Fields)
            {
                W($"public bool {f.Name};");
            }
            W("}\n}");
        }

        string Const(Field f)
        {
            Tok c = f.Default;
            string k = f.R.Kind;
            string v = k == "Bool" && (c.Text == "true" || c.Text == "false") ? c.Text
                : k == "Bool" && c.Kind == 'n' ? (c.Text == "0" ? "false" : "true")
                : c.Kind == 'n' && "Byte I16 I32 I64 Double Float Enum".Split(' ').Contains(k) ? "(" + f.R.Cs + ")(" + c.Text + ")"
                : c.Kind == 'n' && k == "Ticks" ? "new " + f.R.Cs + "(" + c.Text + "L)"
                : c.Kind == 's' && k == "String" ? "\"" + c.Text + "\""
                : c.Kind == 'i' && k == "Enum" ? f.R.Cs + "." + c.Text.Substring(c.Text.LastIndexOf('.') + 1)
                : null;
            return v ?? throw new IdlError(f.Line, "default value '" + c.Text + "' does not suit the type of " + f.Name);
        }

        void Read()
        {
            W("\npublic void Read(TProtocol ip)\n{\nip.IncrementRecursionDepth();\ntry\n{\nTField field;\nip.ReadStructBegin();");
            W("while (true)\n{\nfield = ip.ReadFieldBegin();\nif (field.Type == TType.Stop)\n{\nbreak;\n}\nswitch (field.ID)\n{");
            foreach (var f in decl.Fields)
            {
                W($"case {f.Id}:\nif (field.Type == TType.{f.R.Wire})\n{{");
                ReadValue(f.R, f.Name, "");
                W("}\nelse\n{\nTProtocolUtil.Skip(ip, field.Type);\n}\nbreak;");
            }
            W("default:\nTProtocolUtil.Skip(ip, field.Type);\nbreak;\n}\nip.ReadFieldEnd();\n}\nip.ReadStructEnd();\n}");
            W("finally\n{\nip.DecrementRecursionDepth();\n}\n}");
        }

        // Reads one value into target: a property, or a new local when declare is "Type ".
        void ReadValue(RType t, string target, string declare)
        {
            string set = declare + target + " = ";
            int n = tmp++;
            switch (t.Kind)
            {
                case "Struct":
                    W($"{set}new {t.Cs}();\n{target}.Read(ip);");
                    break;
                case "Enum":
                    W($"{set}({t.Cs})ip.ReadI32();");
                    break;
                case "Ticks":
                    W($"{set}new {t.Cs}(ip.ReadI64());");
                    break;
                case "Float":
                    W($"{set}(float)ip.ReadDouble();");
                    break;
                case "List":
                case "Set":
                case "Map":
                    string head = "_" + t.Kind.ToLowerInvariant() + n;
                    W($"{set}new {t.Cs}();\nT{t.Kind} {head} = ip.Read{t.Kind}Begin();");
                    W($"for (int _i{n} = 0; _i{n} < {head}.Count; ++_i{n})\n{{");
                    if (t.B != null)
                    {
                        ReadValue(t.A, "_key" + n, t.A.Cs + " ");
                        ReadValue(t.B, "_val" + n, t.B.Cs + " ");
                        W($"{target}.Add(_key{n}, _val{n});");
                    }
                    else
                    {
                        ReadValue(t.A, "_elem" + n, t.A.Cs + " ");
                        W($"{target}.Add(_elem{n});");
                    }
                    W($"}}\nip.Read{t.Kind}End();");
                    break;
                default:
                    W($"{set}ip.Read{t.Kind}();");
                    break;
            }
        }

        void Write()
        {
            W($"\npublic void Write(TProtocol op)\n{{\nop.IncrementRecursionDepth();\ntry\n{{\nTStruct struc = new TStruct(\"{decl.Name}\");");
            W("op.WriteStructBegin(struc);\nTField field = new TField();");
            foreach (var f in decl.Fields)
            {
                string k = f.R.Kind;
                string cond = k == "String" ? $" && !string.IsNullOrEmpty({f.Name})"
                    : k == "Binary" || k == "Struct" ? $" && {f.Name} != null"
                    : f.R.A != null ? $" && {f.Name} != null && {f.Name}.Count != 0"
                    : "";
                W($"if (__isset.{f.Name}{cond})\n{{\nfield.Name = \"{f.Name}\";\nfield.Type = TType.{f.R.Wire};\nfield.ID = {f.Id};");
                W("op.WriteFieldBegin(field);");
                WriteValue(f.R, f.Name);
                W("op.WriteFieldEnd();\n}");
            }
            W("op.WriteFieldStop();\nop.WriteStructEnd();\n}\nfinally\n{\nop.DecrementRecursionDepth();\n}\n}");
        }

        void WriteValue(RType t, string value)
        {
            string it = "_iter" + tmp++;
            switch (t.Kind)
            {
                case "Struct":
                    W($"{value}.Write(op);");
                    break;
                case "Enum":
                    W($"op.WriteI32((int){value});");
                    break;
                case "Ticks":
                    W($"op.WriteI64({value}.Ticks);");
                    break;
                case "Float":
                    W($"op.WriteDouble({value});");
                    break;
                case "Map":
                    W($"op.WriteMapBegin(new TMap(TType.{t.A.Wire}, TType.{t.B.Wire}, {value}.Count));");
                    W($"foreach ({t.A.Cs} {it} in {value}.Keys)\n{{");
                    WriteValue(t.A, it);
                    WriteValue(t.B, value + "[" + it + "]");
                    W("}\nop.WriteMapEnd();");
                    break;
                case "List":
                case "Set":
                    W($"op.Write{t.Kind}Begin(new T{t.Kind}(TType.{t.A.Wire}, {value}.Count));\nforeach ({t.A.Cs} {it} in {value})\n{{");
                    WriteValue(t.A, it);
                    W($"}}\nop.Write{t.Kind}End();");
                    break;
                default:
                    W($"op.Write{t.Kind}({value});");
                    break;
            }
        }
    }
}
