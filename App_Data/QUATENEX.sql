-- QUATENEX 数据库结构（SQL Server），批之间以 GO 分隔
-- 表、视图、分页存储过程 ProcDataPaging，以及页面需要的基础数据

-- 文件目录
CREATE TABLE File_MuLu (
    id int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(100) NULL,               -- 目录名称
    FID int NOT NULL DEFAULT (0),          -- 父目录ID（0：顶级目录）
    isShare int NOT NULL DEFAULT (1)       -- 是否共享
)
GO

-- 专题
CREATE TABLE ZhuanTi_Intro (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Title nvarchar(200) NULL,              -- 标题
    MuLuID int NOT NULL DEFAULT (0),       -- 所属目录
    Content nvarchar(max) NULL,            -- 内容
    isGongKai int NOT NULL DEFAULT (1),    -- 是否公开
    AddTime datetime NOT NULL DEFAULT (getdate()),
    addManID int NOT NULL DEFAULT (0),     -- 上传人（User_Info.id，0：佚名）
    isTuiJian int NOT NULL DEFAULT (0),    -- 是否推荐
    HitNum int NOT NULL DEFAULT (0),       -- 点击数
    State int NOT NULL DEFAULT (0)         -- 状态
)
GO

-- 专题的附件文件
CREATE TABLE ZhuanTi_File (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ZhuanTi_ID int NOT NULL DEFAULT (0),   -- 所属专题
    FileName nvarchar(200) NULL,           -- 文件名称
    FILE_Src nvarchar(500) NULL,           -- 文件路径（~/...）
    BigImgSrc nvarchar(500) NULL,          -- 预览图路径
    FLV_Src nvarchar(500) NULL,            -- 视频预览路径
    Type_Img nvarchar(100) NULL,           -- 类型图标（images/admin/file/ 下）
    Type_Name nvarchar(50) NULL,           -- 文件类型（扩展名，如 mp3）
    DaXiao bigint NOT NULL DEFAULT (0),    -- 文件大小（字节）
    DaXiao_WenZi nvarchar(50) NULL,        -- 文件大小（文字，如 1.20MB）
    AddTime datetime NOT NULL DEFAULT (getdate())
)
GO

-- 标签
CREATE TABLE BiaoQian (
    id int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(100) NULL
)
GO

-- 标签与专题的关系
CREATE TABLE BiaoQian_TO_ZhuanTi (
    id int IDENTITY(1,1) PRIMARY KEY,
    BiaoQianID int NOT NULL DEFAULT (0),
    ZhuanTiID int NOT NULL DEFAULT (0)
)
GO

-- 专题评论
CREATE TABLE User_PingLun (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ZhuanTiID int NOT NULL DEFAULT (0),
    Content nvarchar(max) NULL,
    addManId int NOT NULL DEFAULT (0),     -- 评论人（0：佚名）
    addTime datetime NOT NULL DEFAULT (getdate())
)
GO

-- 用户
CREATE TABLE User_Info (
    id int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(50) NULL,
    password nvarchar(50) NULL,
    Power int NOT NULL DEFAULT (0),        -- 权限（1：管理员）
    ClassID int NOT NULL DEFAULT (0),
    sex int NOT NULL DEFAULT (1),
    birthday datetime NOT NULL DEFAULT (getdate()),
    State int NOT NULL DEFAULT (1)         -- 状态
)
GO

-- 文件大类
CREATE TABLE File_BigClass (
    id int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(50) NULL
)
GO

-- 文件大类包含的文件类型
CREATE TABLE File_BigClass_TO_Type (
    id int IDENTITY(1,1) PRIMARY KEY,
    BigClassID int NOT NULL DEFAULT (0),
    TypeID int NOT NULL DEFAULT (0)        -- File_Type_Img.id
)
GO

-- 文件类型及其图标
CREATE TABLE File_Type_Img (
    id int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(50) NULL,                -- 扩展名（如 mp3）
    Type_Img nvarchar(100) NULL            -- 图标文件名（images/admin/file/ 下）
)
GO

-- 系统参数
CREATE TABLE System_Param (
    id int IDENTITY(1,1) PRIMARY KEY,
    FileSrc nvarchar(500) NULL             -- 文件上传保存路径
)
GO

-- 专题信息：目录名、上传人、文件数、评论数
CREATE VIEW view_zhuantiinfo AS
SELECT z.ID AS id, z.Title AS title, z.MuLuID AS muluid, m.name AS muluname, z.Content AS content,
    z.isGongKai AS isgongkai, z.isTuiJian AS istuijian, z.HitNum AS hitnum, z.State AS state,
    z.AddTime AS addtime, z.addManID AS addmanid, isnull(u.name, '') AS addmanname,
    (SELECT count(*) FROM ZhuanTi_File f WHERE f.ZhuanTi_ID = z.ID) AS filenum,
    (SELECT count(*) FROM User_PingLun p WHERE p.ZhuanTiID = z.ID) AS pinglunnum
FROM ZhuanTi_Intro z
    LEFT JOIN File_MuLu m ON m.id = z.MuLuID
    LEFT JOIN User_Info u ON u.id = z.addManID
GO

-- 文件信息：所属专题、目录、上传人、文件大类（daxiao_kb：字节）
CREATE VIEW view_fileintro AS
SELECT f.ID AS ID, f.ZhuanTi_ID AS zhuanti_id, f.FileName AS filename, f.FILE_Src AS file_src,
    f.BigImgSrc AS bigimgsrc, f.FLV_Src AS flv_src, f.Type_Img AS type_img, f.Type_Name AS type_name,
    f.DaXiao AS daxiao_kb, f.DaXiao_WenZi AS daxiao_wenzi, f.AddTime AS addtime,
    z.Title AS zttile, z.MuLuID AS muluid, m.name AS muluname, z.addManID AS addmanid,
    isnull(u.name, '') AS uname, bt.BigClassID AS bigclassid, c.name AS bigclassname
FROM ZhuanTi_File f
    LEFT JOIN ZhuanTi_Intro z ON z.ID = f.ZhuanTi_ID
    LEFT JOIN File_MuLu m ON m.id = z.MuLuID
    LEFT JOIN User_Info u ON u.id = z.addManID
    LEFT JOIN File_Type_Img t ON t.name = f.Type_Name
    LEFT JOIN File_BigClass_TO_Type bt ON bt.TypeID = t.id
    LEFT JOIN File_BigClass c ON c.id = bt.BigClassID
GO

-- 评论：评论人、所属专题标题
CREATE VIEW view_pinglun AS
SELECT p.ID AS id, p.ZhuanTiID AS zhuantiid, p.Content AS content, p.addManId AS addmanid,
    isnull(u.name, '') AS addmanname, p.addTime AS addtime, z.Title AS title
FROM User_PingLun p
    LEFT JOIN User_Info u ON u.id = p.addManId
    LEFT JOIN ZhuanTi_Intro z ON z.ID = p.ZhuanTiID
GO

-- 标签：使用该标签的专题数
CREATE VIEW view_biaoqian AS
SELECT b.id AS id, b.name AS name,
    (SELECT count(*) FROM BiaoQian_TO_ZhuanTi bz WHERE bz.BiaoQianID = b.id) AS ztnum
FROM BiaoQian b
GO

-- 目录：父目录、专题数
CREATE VIEW view_mulu AS
SELECT m.id AS id, m.name AS name, m.FID AS fid, m.isShare AS isshare,
    (SELECT count(*) FROM ZhuanTi_Intro z WHERE z.MuLuID = m.id) AS ztnum
FROM File_MuLu m
GO

-- 分页存储过程（PBClass.ReturnPageList 调用）
CREATE PROCEDURE ProcDataPaging
    @tblName nvarchar(255),        -- 表名或视图名
    @fieldKey nvarchar(255),       -- 主键
    @fieldShow nvarchar(1000),     -- 显示的字段（空：全部）
    @pageSize int,                 -- 每页行数
    @pageIndex int,                -- 页码（从 1 开始）
    @fieldOrder nvarchar(255),     -- 排序字段（空：主键）
    @order bit,                    -- 是否倒序
    @where nvarchar(2000),         -- 条件（以 " and " 开头，空：无）
    @distinct bit,                 -- 是否 distinct
    @pageCount int OUTPUT,         -- 总页数
    @counts int OUTPUT,            -- 总行数
    @outSql nvarchar(4000) OUTPUT  -- 执行的 select
AS
BEGIN
    DECLARE @fields nvarchar(1000)
    DECLARE @sort nvarchar(600)
    DECLARE @sql nvarchar(4000)
    SET @fields = ISNULL(NULLIF(@fieldShow, ''), '*')
    SET @sort = ISNULL(NULLIF(@fieldOrder, ''), @fieldKey) + CASE WHEN @order = 1 THEN ' desc' ELSE ' asc' END + ', ' + @fieldKey + CASE WHEN @order = 1 THEN ' desc' ELSE ' asc' END
    SET @sql = N'select @c = count(*) from ' + @tblName + ' where 1=1 ' + ISNULL(@where, '')
    EXEC sp_executesql @sql, N'@c int OUTPUT', @counts OUTPUT
    SET @pageCount = (@counts + @pageSize - 1) / @pageSize
    SET @outSql = 'select * from (select ' + CASE WHEN @distinct = 1 THEN 'distinct ' ELSE '' END + @fields + ', row_number() over (order by ' + @sort + ') as rownum from ' + @tblName + ' where 1=1 ' + ISNULL(@where, '') + ') as t where rownum between ' + CAST((@pageIndex - 1) * @pageSize + 1 AS nvarchar(20)) + ' and ' + CAST(@pageIndex * @pageSize AS nvarchar(20)) + ' order by rownum'
    EXEC (@outSql)
END
GO

-- 基础数据：系统参数（id 1，上传路径未设置）
INSERT INTO System_Param (FileSrc) VALUES ('')
GO

-- 文件大类（id 1-8，浏览页按 bigclassid 过滤）
INSERT INTO File_BigClass (name) VALUES (N'图片')
INSERT INTO File_BigClass (name) VALUES (N'压缩包')
INSERT INTO File_BigClass (name) VALUES (N'视频')
INSERT INTO File_BigClass (name) VALUES (N'软件')
INSERT INTO File_BigClass (name) VALUES (N'音乐')
INSERT INTO File_BigClass (name) VALUES (N'文档')
INSERT INTO File_BigClass (name) VALUES (N'幻灯片')
INSERT INTO File_BigClass (name) VALUES (N'电子书')
GO

-- 文件类型及图标
INSERT INTO File_Type_Img (name, Type_Img) VALUES ('jpg', 'jpg.gif'), ('jpeg', 'jpg.gif'), ('gif', 'gif.gif'), ('bmp', 'bmp.gif'), ('png', 'png.gif'),
    ('rar', 'rar.gif'), ('zip', 'zip.gif'), ('7z', 'rar.gif'),
    ('avi', 'avi.gif'), ('asf', 'asf.gif'), ('mpg', 'mpg.gif'), ('3gp', '3gp.gif'), ('mov', 'mov.gif'), ('wmv', 'wmv.gif'), ('rm', 'rm.gif'), ('rmvb', 'rm.gif'), ('flv', 'flv.gif'), ('mp4', 'mp4.gif'),
    ('exe', 'exe.gif'), ('msi', 'exe.gif'),
    ('mp3', 'mp3.gif'), ('wma', 'wma.gif'), ('wav', 'wav.gif'), ('mid', 'mid.gif'),
    ('doc', 'doc.gif'), ('docx', 'doc.gif'), ('xls', 'xls.gif'), ('xlsx', 'xls.gif'), ('txt', 'txt.gif'),
    ('ppt', 'ppt.gif'), ('pptx', 'ppt.gif'), ('pps', 'ppt.gif'),
    ('pdf', 'pdf.gif'), ('chm', 'chm.gif')
GO

-- 文件大类包含的类型
INSERT INTO File_BigClass_TO_Type (BigClassID, TypeID) SELECT 1, id FROM File_Type_Img WHERE name IN ('jpg', 'jpeg', 'gif', 'bmp', 'png')
INSERT INTO File_BigClass_TO_Type (BigClassID, TypeID) SELECT 2, id FROM File_Type_Img WHERE name IN ('rar', 'zip', '7z')
INSERT INTO File_BigClass_TO_Type (BigClassID, TypeID) SELECT 3, id FROM File_Type_Img WHERE name IN ('avi', 'asf', 'mpg', '3gp', 'mov', 'wmv', 'rm', 'rmvb', 'flv', 'mp4')
INSERT INTO File_BigClass_TO_Type (BigClassID, TypeID) SELECT 4, id FROM File_Type_Img WHERE name IN ('exe', 'msi')
INSERT INTO File_BigClass_TO_Type (BigClassID, TypeID) SELECT 5, id FROM File_Type_Img WHERE name IN ('mp3', 'wma', 'wav', 'mid')
INSERT INTO File_BigClass_TO_Type (BigClassID, TypeID) SELECT 6, id FROM File_Type_Img WHERE name IN ('doc', 'docx', 'xls', 'xlsx', 'txt')
INSERT INTO File_BigClass_TO_Type (BigClassID, TypeID) SELECT 7, id FROM File_Type_Img WHERE name IN ('ppt', 'pptx', 'pps')
INSERT INTO File_BigClass_TO_Type (BigClassID, TypeID) SELECT 8, id FROM File_Type_Img WHERE name IN ('pdf', 'chm')
GO
