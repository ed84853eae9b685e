create table tblinstitutes ("InstituteID" serial primary key, "InstituteName" text, "InstituteBranch" text, "InstituteEmail" text, "District" text, "CreatedBy" text, "EntryDate" timestamp);
create table tblclasses ("ClassId" serial primary key, "ClassName" text);
create table tblgrades ("GradeId" serial primary key, "GradeName" text);
create table tblstudents ("StudentID" serial primary key, "StudentName" text, "ClassName" text, "GradeName" text, "StudentNo" text, "CreatedBy" text, "LastEdityBy" text, "InstituteID" int references tblinstitutes, "Class_Id" int references tblclasses, "Grade_Id" int references tblgrades, "RollNo" int, "EntryDate" date, "LastEditDate" date);
insert into tblclasses ("ClassName") values ('One'), ('Two'), ('Three');
insert into tblgrades ("GradeName") values ('A'), ('B'), ('C');
