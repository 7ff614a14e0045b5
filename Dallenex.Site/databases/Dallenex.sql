-- Schema and seed rows of the site's database (SQLite, read through the Jet stand-in in stubs/Jet).
-- Dates are ISO text 'yyyy-MM-dd HH:mm:ss', yes/no columns BIT, text compared without case as Jet does.
CREATE TABLE [Status] ([Unique] INTEGER PRIMARY KEY, [Name] TEXT COLLATE NOCASE, [Remark] TEXT COLLATE NOCASE, [Type] INTEGER);
CREATE TABLE [Unique] ([Name] TEXT COLLATE NOCASE PRIMARY KEY, [Value] INTEGER);
CREATE TABLE [Parameter] ([Start] DATETIME, [Visit] INTEGER);
CREATE TABLE [Ally] ([Unique] INTEGER PRIMARY KEY, [Name] TEXT COLLATE NOCASE, [Homepage] TEXT COLLATE NOCASE, [Remark] TEXT COLLATE NOCASE,
    [Status] INTEGER, [Create] DATETIME, [Modify] DATETIME);
CREATE TABLE [User] ([Unique] INTEGER PRIMARY KEY, [Username] TEXT COLLATE NOCASE, [Nickname] TEXT COLLATE NOCASE, [Password] TEXT COLLATE NOCASE,
    [Admin] BIT, [Code] TEXT COLLATE NOCASE, [From] INTEGER, [Email] TEXT COLLATE NOCASE, [Status] INTEGER, [Create] DATETIME, [Modify] DATETIME,
    [Times] INTEGER, [Last] DATETIME);
CREATE TABLE [Category] ([Unique] INTEGER PRIMARY KEY, [Name] TEXT COLLATE NOCASE, [Remark] TEXT COLLATE NOCASE, [Status] INTEGER,
    [Create] DATETIME, [Modify] DATETIME);
CREATE TABLE [Article] ([Unique] INTEGER PRIMARY KEY, [Category] INTEGER, [Title] TEXT COLLATE NOCASE, [Brief] TEXT COLLATE NOCASE,
    [Content] TEXT COLLATE NOCASE, [Author] INTEGER, [Ip] TEXT COLLATE NOCASE, [Reads] INTEGER, [Comments] INTEGER, [Top] BIT, [Status] INTEGER,
    [Create] DATETIME, [Modify] DATETIME);
CREATE TABLE [Comment] ([Unique] INTEGER PRIMARY KEY, [Article] INTEGER, [Title] TEXT COLLATE NOCASE, [Content] TEXT COLLATE NOCASE,
    [Author] INTEGER, [Visitor] TEXT COLLATE NOCASE, [Ip] TEXT COLLATE NOCASE, [Status] INTEGER, [Create] DATETIME, [Modify] DATETIME);
CREATE TABLE [Banner] ([Unique] INTEGER PRIMARY KEY, [Title] TEXT COLLATE NOCASE, [Content] TEXT COLLATE NOCASE, [Author] INTEGER,
    [Status] INTEGER, [Create] DATETIME, [Modify] DATETIME);
CREATE TABLE [News] ([Unique] INTEGER PRIMARY KEY, [Title] TEXT COLLATE NOCASE, [Content] TEXT COLLATE NOCASE, [Author] INTEGER,
    [Status] INTEGER, [Create] DATETIME, [Modify] DATETIME);
CREATE TABLE [Link] ([Unique] INTEGER PRIMARY KEY, [Title] TEXT COLLATE NOCASE, [Url] TEXT COLLATE NOCASE, [Author] INTEGER,
    [Status] INTEGER, [Create] DATETIME, [Modify] DATETIME);

-- Every code of Info/Status.cs with its Type.Status kind.
INSERT INTO [Status] VALUES (11, '正常', 'Normal', 1), (12, '待验证', 'Validation', 1), (13, '自杀', 'Suicide', 1), (14, '锁定', 'Lock', 1), (15, '删除', 'Delete', 1);
INSERT INTO [Status] VALUES (21, '正常', 'Normal', 2), (22, '自杀', 'Suicide', 2), (23, '隐藏', 'Hide', 2), (24, '删除', 'Delete', 2);
INSERT INTO [Status] VALUES (31, '正常', 'Normal', 3), (32, '过期', 'Expire', 3);
INSERT INTO [Status] VALUES (41, '正常', 'Normal', 4), (42, '隐藏', 'Hide', 4), (43, '删除', 'Delete', 4);
INSERT INTO [Status] VALUES (51, '正常', 'Normal', 5), (52, '自杀', 'Suicide', 5), (53, '隐藏', 'Hide', 5), (54, '删除', 'Delete', 5);
INSERT INTO [Status] VALUES (61, '正常', 'Normal', 6), (62, '过期', 'Expire', 6), (63, '错误', 'Error', 6);
INSERT INTO [Status] VALUES (71, '正常', 'Normal', 7), (72, '过期', 'Expire', 7);
INSERT INTO [Status] VALUES (81, '正常', 'Normal', 8), (82, '待验证', 'Validation', 8), (83, '自杀', 'Suicide', 8), (84, '锁定', 'Lock', 8), (85, '删除', 'Delete', 8);

-- One counter per Unique.Table member: the last number given out.
INSERT INTO [Unique] VALUES ('Ally', 1), ('Article', 0), ('Banner', 0), ('Category', 0), ('Comment', 0), ('Link', 0), ('News', 0), ('User', 1);

INSERT INTO [Parameter] VALUES (strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'), 0);
INSERT INTO [Ally] VALUES (1, '本站', '/', '', 11, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'), strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'));
-- The administrator account (the README names it).
INSERT INTO [User] VALUES (1, 'admin', '管理员', 'admin2026', 1, '', 1, 'admin@localhost', 81,
    strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'), strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'), 0, strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime'));
