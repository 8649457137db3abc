// Stand-in for a System.Data.SQLite.EF6 build that matches System.Data.SQLite 2.0.4 (none is served):
// a build step that retargets the served EF6 provider 1.0.115.5 to 2.0.4. Its one missing member is the
// internal SQLiteConnection.ParseConnectionString(string,bool,bool); 2.0.4 has it with a fourth
// 'bool strict', so each such call gets 'false' pushed and is pointed at that one.
using System; using System.Linq; using Mono.Cecil; using Mono.Cecil.Cil;
class Patch { static int Main(string[] a) {
  string ef6 = a[0], sds = a[1], output = a[2];
  var r = new DefaultAssemblyResolver(); r.AddSearchDirectory(System.IO.Path.GetDirectoryName(sds));
  var sdsAsm = AssemblyDefinition.ReadAssembly(sds);
  var conn = sdsAsm.MainModule.GetType("System.Data.SQLite.SQLiteConnection");
  var target = conn.Methods.Single(m => m.Name == "ParseConnectionString" && m.Parameters.Count == 4 && m.Parameters[0].ParameterType.FullName == "System.String");
  var asm = AssemblyDefinition.ReadAssembly(ef6, new ReaderParameters { AssemblyResolver = r });
  var mod = asm.MainModule;
  var aref = mod.AssemblyReferences.Single(x => x.Name == "System.Data.SQLite");
  aref.Version = sdsAsm.Name.Version;
  var imported = mod.ImportReference(target);
  int n = 0;
  foreach (var t in mod.GetTypes()) foreach (var m in t.Methods) {
    if (!m.HasBody) continue;
    var il = m.Body.GetILProcessor();
    foreach (var ins in m.Body.Instructions.ToList()) {
      var mr = ins.Operand as MethodReference;
      if (ins.OpCode == OpCodes.Call && mr != null && mr.Name == "ParseConnectionString" && mr.DeclaringType.Name == "SQLiteConnection" && mr.Parameters.Count == 3) {
        il.InsertBefore(ins, il.Create(OpCodes.Ldc_I4_0));
        ins.Operand = imported; n++;
      }
    }
  }
  asm.Write(output);
  Console.WriteLine("patched " + n + " call(s); System.Data.SQLite ref -> " + aref.Version);
  return n > 0 ? 0 : 1;
}}
