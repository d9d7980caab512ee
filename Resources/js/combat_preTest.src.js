// The combat script of the ladder's pre-test (trial) mode (stand-in): the pre-test battles follow the rules of
// the combat script, so this module hands on its CombatManager, CombatUtil and CombatSerializer.
// Readable source of Resources/js/combat_preTest.txt, encrypted as combat.src.js says. Made with:
//   dotnet run --file tests/CombatScript/EncryptCombatScript.cs --artifacts-path /tmp/combat-script -- Resources
var combat = require('combat');

global.CombatManager = combat.CombatManager;
global.CombatUtil = combat.CombatUtil;
global.CombatSerializer = combat.CombatSerializer;
module.exports = combat;
