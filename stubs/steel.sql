-- Data of the stand-in steel engine's databases: a few rows per table that the add-in reads.
-- Each section is one database, created in memory by DatabaseAccess.

-- database: ASModel
create table AnchorsName (ID integer primary key, Standard text, MaterialKey text, Diameter integer, SetName text);
insert into AnchorsName values (1, 'DIN 529', 'Steel 5.8', 16, 'Nut');
insert into AnchorsName values (2, 'DIN 529', 'Steel 8.8', 20, 'Nut+Washer');
create table BoltGrades ([Key] text, [RunName] text);
insert into BoltGrades values ('8.8', 'Grade 8.8');
insert into BoltGrades values ('10.9', 'Grade 10.9');

-- database: ASRuleBook
create table ConnectionTypes (ID integer primary key, RunName text, TypeId text, Description text, PreviewText text,
  Category text, CategoryImage text, Command text, Members integer, MemberKinds text, Image text, PreviewImage text);
insert into ConnectionTypes values (1, 'BasePlate', '6C1B2A10-3D4E-4F50-8A61-7B8C9D0E1F01', 'Base plate', 'Plate under a column, anchored to the foundation',
  'Plates', 'plates.png', 'BasePlateCmd', 1, 'Column', 'baseplate.png', 'baseplate_preview.png');
insert into ConnectionTypes values (2, 'ClipAngle', '6C1B2A10-3D4E-4F50-8A61-7B8C9D0E1F02', 'Clip angle', 'Two angles bolted to both members',
  'Angles', 'angles.png', 'ClipAngleCmd', 2, null, 'clipangle.png', 'clipangle_preview.png');
insert into ConnectionTypes values (3, 'EndPlate', '6C1B2A10-3D4E-4F50-8A61-7B8C9D0E1F03', 'End plate', 'Plate welded to the beam end, bolted to the column',
  'Plates', 'plates.png', 'EndPlateCmd', 2, 'Column,Beam', 'endplate.png', 'endplate_preview.png');
insert into ConnectionTypes values (4, 'ShearPlate', '6C1B2A10-3D4E-4F50-8A61-7B8C9D0E1F04', 'Shear plate', 'Plate between two beams',
  'Plates', 'plates.png', 'ShearPlateCmd', 2, 'Beam,Beam', 'shearplate.png', 'shearplate_preview.png');
create table DesignModules (ID integer primary key, Command text, DisplayName text, InternalName text);
insert into DesignModules values (1, 'BasePlateCmd', 'EC3', 'Eurocode3');
insert into DesignModules values (2, 'BasePlateCmd', 'AISC', 'AISC360');
insert into DesignModules values (3, 'ClipAngleCmd', 'AISC', 'AISC360');
create table JointParameters (ID integer primary key, RunName text, Section text, Name text, ValueType text, Value text);
insert into JointParameters values (1, 'ClipAngle', 'Joint', 'AngleSection', 'string', 'L100x100x10');
insert into JointParameters values (2, 'ClipAngle', 'Joint', 'BoltCount', 'int', '2');
insert into JointParameters values (3, 'ClipAngle', 'Joint', 'Gap', 'length', '12.7');
insert into JointParameters values (4, 'ClipAngle', 'Design', 'SafetyFactor', 'double', '1.1');
insert into JointParameters values (5, 'EndPlate', 'Joint', 'PlateThickness', 'length', '20');
insert into JointParameters values (6, 'EndPlate', 'Joint', 'BoltRows', 'int', '3');
insert into JointParameters values (7, 'EndPlate', 'Joint', 'Material', 'string', 'S355');
create table PlatePreparations ([Key] text, [RunName] text);
insert into PlatePreparations values ('0', 'None');
insert into PlatePreparations values ('1', 'Chamfer');

-- database: ASObjectSettings
create table MachineSettings (Path text, Key text, Value text);
insert into MachineSettings values ('MachineEnvironment', 'DataPath', '/opt/steel/Data');
insert into MachineSettings values ('MachineEnvironment', 'BinPath', '/opt/steel/Bin');
insert into MachineSettings values ('MachineEnvironment', 'ResourceDll', 'ConnectionImages.dll');
insert into MachineSettings values ('MachineEnvironment', 'PreviewResourceDll', 'ConnectionPreviews.dll');
create table WeldTypes ([Key] text, [RunName] text);
insert into WeldTypes values ('F', 'Fillet weld');
insert into WeldTypes values ('B', 'Butt weld');

-- database: ASPrompts
create table Prompts (ID integer primary key, Text text);
insert into Prompts values (152, 'Status:');
insert into Prompts values (154, '&Presize');
insert into Prompts values (190, 'Not calculated');
insert into Prompts values (191, 'Ok');
insert into Prompts values (192, 'Not ok');
insert into Prompts values (195, '&Report');
insert into Prompts values (197, 'Design hypotheses');
insert into Prompts values (199, '&Forces...');
insert into Prompts values (203, 'Use &detailed forces');
insert into Prompts values (205, 'Calculation');
insert into Prompts values (207, '&Settings..');
insert into Prompts values (208, '&Check');
insert into Prompts values (21016, 'OK');
insert into Prompts values (21017, 'Cancel');
insert into Prompts values (21075, 'Warning');
insert into Prompts values (120630, 'A parameter value is not valid and was not taken.');
insert into Prompts values (120634, 'Design module');
