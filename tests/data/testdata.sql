-- Test data, loaded after App_Data/QUATENEX.sql. Files live under ~/UploadFiles/ (written by the tests, git-ignored).
-- Users: 1 admin (Power 1), 2 alice, 3 bob, 4-15 user1..user12 (for paging).
INSERT INTO User_Info (name, password, Power) VALUES ('admin', 'admin1', 1), ('alice', 'alice1', 0), ('bob', 'bob1', 0)
GO
CREATE TABLE Test_Num (n int, d datetime)
GO
INSERT INTO Test_Num (n, d) VALUES (1, '2025-01-01'), (2, '2025-01-02'), (3, '2025-01-03'), (4, '2025-01-04'), (5, '2025-01-05'),
    (6, '2025-01-06'), (7, '2025-01-07'), (8, '2025-01-08'), (9, '2025-01-09'), (10, '2025-01-10'), (11, '2025-01-11'),
    (12, '2025-01-12'), (13, '2025-01-13'), (14, '2025-01-14'), (15, '2025-01-15'), (16, '2025-01-16'), (17, '2025-01-17'),
    (18, '2025-01-18'), (19, '2025-01-19'), (20, '2025-01-20'), (21, '2025-01-21'), (22, '2025-01-22'), (23, '2025-01-23'),
    (24, '2025-01-24'), (25, '2025-01-25')
GO
INSERT INTO User_Info (name, password) SELECT 'user' + CAST(n AS nvarchar(10)), 'pw' FROM Test_Num WHERE n <= 12
GO
-- Directories: 1 资料 > 2 课件 > 3 实验; 4 音乐库.
INSERT INTO File_MuLu (name, FID, isShare) VALUES (N'资料', 0, 1), (N'课件', 1, 1), (N'实验', 2, 1), (N'音乐库', 0, 1)
GO
-- Topics 1-25 资料专题n (directory 3, alice, hits n); 26 课件专题 (directory 2, bob); 27 无名专题 (directory 4, nobody).
INSERT INTO ZhuanTi_Intro (Title, MuLuID, Content, isGongKai, AddTime, addManID, HitNum)
    SELECT N'资料专题' + CAST(n AS nvarchar(10)), 3, N'内容' + CAST(n AS nvarchar(10)), 1, d, 2, n FROM Test_Num
INSERT INTO ZhuanTi_Intro (Title, MuLuID, Content, isGongKai, AddTime, addManID, HitNum)
    VALUES (N'课件专题', 2, N'课件的内容', 1, '2025-02-01', 3, 100), (N'无名专题', 4, N'没有上传人', 1, '2025-02-02', 0, 0)
GO
-- Files 1-25: 文档n.txt in topic n, n*100000 bytes; 26-31 in topic 26: mp3, avi, jpg, ppt, pdf, and one missing on disk.
INSERT INTO ZhuanTi_File (ZhuanTi_ID, FileName, FILE_Src, BigImgSrc, FLV_Src, Type_Img, Type_Name, DaXiao, DaXiao_WenZi, AddTime)
    SELECT n, N'文档' + CAST(n AS nvarchar(10)), '~/UploadFiles/f' + CAST(n AS nvarchar(10)) + '.txt', '', '', 'txt.gif', 'txt',
        n * 100000, CAST(n * 100 AS nvarchar(10)) + 'KB', d FROM Test_Num
INSERT INTO ZhuanTi_File (ZhuanTi_ID, FileName, FILE_Src, BigImgSrc, FLV_Src, Type_Img, Type_Name, DaXiao, DaXiao_WenZi, AddTime) VALUES
    (26, N'歌曲', '~/UploadFiles/song.mp3', '', '', 'mp3.gif', 'mp3', 3000, '3KB', '2025-02-01'),
    (26, N'影片', '~/UploadFiles/movie.avi', '~/UploadFiles/movie.jpg', '/UploadFiles/movie.flv', 'avi.gif', 'avi', 3000, '3KB', '2025-02-01'),
    (26, N'照片', '~/UploadFiles/photo.jpg', '~/UploadFiles/photo.jpg', '', 'jpg.gif', 'jpg', 3000, '3KB', '2025-02-01'),
    (26, N'幻灯', '~/UploadFiles/slides.ppt', '', '', 'ppt.gif', 'ppt', 3000, '3KB', '2025-02-01'),
    (26, N'电子书', '~/UploadFiles/book.pdf', '', '', 'pdf.gif', 'pdf', 3000, '3KB', '2025-02-01'),
    (26, N'丢失', '~/UploadFiles/lost.txt', '', '', 'txt.gif', 'txt', 3000, '3KB', '2025-02-01')
GO
-- For the tests that change data, each its own rows (type rar: no browse page lists category 2):
-- files 32-45 待改1-14 (x1-x14.rar, 1000 bytes; 待改11 4096, 待改12 1250000) in topic 27; topics 28-33 待删专题1-6 (directory 4, bob), each with file 45+n (dn.rar) and a comment.
INSERT INTO ZhuanTi_File (ZhuanTi_ID, FileName, FILE_Src, BigImgSrc, FLV_Src, Type_Img, Type_Name, DaXiao, DaXiao_WenZi, AddTime)
    SELECT 27, N'待改' + CAST(n AS nvarchar(10)), '~/UploadFiles/x' + CAST(n AS nvarchar(10)) + '.rar', '', '', 'rar.gif', 'rar', 1000, '1KB', d
    FROM Test_Num WHERE n <= 14
UPDATE ZhuanTi_File SET DaXiao = 4096 WHERE FileName = N'待改11'
UPDATE ZhuanTi_File SET DaXiao = 1250000 WHERE FileName = N'待改12'
INSERT INTO ZhuanTi_Intro (Title, MuLuID, Content, isGongKai, AddTime, addManID, HitNum)
    SELECT N'待删专题' + CAST(n AS nvarchar(10)), 4, N'待删', 1, d, 3, 0 FROM Test_Num WHERE n <= 6
INSERT INTO ZhuanTi_File (ZhuanTi_ID, FileName, FILE_Src, BigImgSrc, FLV_Src, Type_Img, Type_Name, DaXiao, DaXiao_WenZi, AddTime)
    SELECT 27 + n, N'待删文件' + CAST(n AS nvarchar(10)), '~/UploadFiles/d' + CAST(n AS nvarchar(10)) + '.rar', '', '', 'rar.gif', 'rar', 1000, '1KB', d
    FROM Test_Num WHERE n <= 6
INSERT INTO User_PingLun (ZhuanTiID, Content, addManId, addTime) SELECT 27 + n, N'待删评论', 0, d FROM Test_Num WHERE n <= 6
GO
-- File category 9 空类别 has no file types.
INSERT INTO File_BigClass (name) VALUES (N'空类别')
GO
-- Tags: 1 常用 on topics 1-22; 2 课件 on topics 1 and 26.
INSERT INTO BiaoQian (name) VALUES (N'常用'), (N'课件')
INSERT INTO BiaoQian_TO_ZhuanTi (BiaoQianID, ZhuanTiID) SELECT 1, n FROM Test_Num WHERE n <= 22
INSERT INTO BiaoQian_TO_ZhuanTi (BiaoQianID, ZhuanTiID) VALUES (2, 1), (2, 26)
GO
-- Comments on topic 26.
INSERT INTO User_PingLun (ZhuanTiID, Content, addManId, addTime) VALUES (26, N'很好的课件', 2, '2025-02-03'), (26, N'谢谢分享', 0, '2025-02-04')
GO
