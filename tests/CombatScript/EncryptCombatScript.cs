// Makes the encrypted combat script resources from their readable sources, as CombatBridge reads them:
// Resources/Base64Code holds the scripts' key, XXTEA-encrypted with "Base64String"; Resources/js/<module>.txt is
// Resources/js/<module>.src.js XXTEA-encrypted with that key (Base64 text). The key already in Base64Code is kept.
// Run from the repository root:  dotnet run --file tests/CombatScript/EncryptCombatScript.cs --artifacts-path /tmp/combat-script -- Resources
#:project ../../stubs/Stubs.csproj
using System;
using System.IO;

string resources = args.Length > 0 ? args[0] : "Resources";
string keyFile = Path.Combine(resources, "Base64Code");
string key = File.Exists(keyFile)
    ? Xxtea.XXTEA.DecryptBase64StringToString(File.ReadAllText(keyFile), "Base64String")
    : "ixvator.combat.script";
File.WriteAllText(keyFile, Xxtea.XXTEA.EncryptToBase64String(key, "Base64String"));
foreach (string module in new[] { "combat", "combat_preTest" })
{
    string source = File.ReadAllText(Path.Combine(resources, "js", module + ".src.js"));
    File.WriteAllText(Path.Combine(resources, "js", module + ".txt"), Xxtea.XXTEA.EncryptToBase64String(source, key));
    Console.WriteLine("js/" + module + ".txt made from js/" + module + ".src.js");
}
