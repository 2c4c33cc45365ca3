-- BRIRAVAN veritabanı: ayarlar, parametre tanımları, sürücü eşleşmeleri ve listeler.
-- DB.cs, BRIRAVAN.db yoksa bu dosyayı bir kez çalıştırır.

CREATE TABLE [T_Ayarlar] (
    [SanalComPort] INTEGER,
    [ComPort] TEXT,
    [AktifSurucu] INTEGER,
    [IdentifierID] INTEGER,
    [ScopeOrnekKayitSayisi] INTEGER,
    [ScopeBeklemeSuresi] INTEGER,
    [GrafikBilgilendirme] INTEGER,
    [Grafik1] INTEGER,
    [Grafik2] INTEGER,
    [Grafik3] INTEGER,
    [Grafik4] INTEGER,
    [Dil] INTEGER,
    [HallTanimaAdresi] INTEGER,
    [HallPaternOkumaAdresi] INTEGER,
    [HallIslemDurumuSorgulamaAdresi] INTEGER,
    [HallKonfigurasyonOkumaYazmaAdresi] INTEGER,
    [GrafikGosterimSekli] INTEGER,
    [GrafikDegerAraligi] INTEGER,
    [GrafikEnDusukDeger] INTEGER,
    [GrafikEnYuksekDeger] INTEGER,
    [FirmwareVersiyonAdresi] INTEGER,
    [HardwareVersiyonAdresi] INTEGER,
    [FabrikaAyarlariAdresi] INTEGER,
    [FabrikaAyarlariDeger] INTEGER,
    [HakkimizdaResim] BLOB,
    [Versiyon] TEXT,
    [VersiyonTarih] TEXT
);

INSERT INTO [T_Ayarlar] ([SanalComPort], [ComPort], [AktifSurucu], [IdentifierID], [ScopeOrnekKayitSayisi], [ScopeBeklemeSuresi],
    [GrafikBilgilendirme], [Grafik1], [Grafik2], [Grafik3], [Grafik4], [Dil],
    [HallTanimaAdresi], [HallPaternOkumaAdresi], [HallIslemDurumuSorgulamaAdresi], [HallKonfigurasyonOkumaYazmaAdresi],
    [GrafikGosterimSekli], [GrafikDegerAraligi], [GrafikEnDusukDeger], [GrafikEnYuksekDeger],
    [FirmwareVersiyonAdresi], [HardwareVersiyonAdresi], [FabrikaAyarlariAdresi], [FabrikaAyarlariDeger],
    [HakkimizdaResim], [Versiyon], [VersiyonTarih])
VALUES (1, 'COM1', 512, 1, 1000, 1, 1, 1, 1, 1, 1, 2,
    40045, 40046, 40053, 40054,
    0, 100, 0, 100,
    42008, 42010, 42007, 1453,
    NULL, '1.0.0', '2026-12-13');

CREATE TABLE [T_Parametre] (
    [ParametreIndex] TEXT NOT NULL,
    [ParametreTuruNesnesi] INTEGER NOT NULL,
    [ParametreAdi] TEXT NOT NULL,
    [Sembol] TEXT NOT NULL DEFAULT '',
    [DataFormat] TEXT NOT NULL DEFAULT '0',
    [Address] INTEGER NOT NULL,
    [ParametreDataType] INTEGER NOT NULL DEFAULT 1,
    [Scaling] REAL NOT NULL DEFAULT 1,
    [MinValue] REAL NOT NULL DEFAULT 0,
    [MaxValue] REAL NOT NULL DEFAULT 65535,
    [Liste] TEXT NOT NULL DEFAULT '',
    [RowCount] INTEGER NOT NULL DEFAULT 0,
    [TrueDeger] INTEGER NOT NULL DEFAULT 1,
    [FalseDeger] INTEGER NOT NULL DEFAULT 0,
    [OkumaAlaniVarsayilanDeger] REAL NOT NULL DEFAULT 0,
    [ParametreGizle] INTEGER NOT NULL DEFAULT 0,
    [DijitalEkrani] INTEGER NOT NULL DEFAULT 0,
    [DijitalEkraniBoslukMiktari] INTEGER NOT NULL DEFAULT 0,
    [CikislarEkrani] INTEGER NOT NULL DEFAULT 0,
    [CikislarEkraniBoslukMiktari] INTEGER NOT NULL DEFAULT 0,
    [MotorEkrani] INTEGER NOT NULL DEFAULT 0,
    [MotorEkraniBoslukMiktari] INTEGER NOT NULL DEFAULT 0,
    [AdvancedEkrani] INTEGER NOT NULL DEFAULT 0,
    [AdvancedEkraniBoslukMiktari] INTEGER NOT NULL DEFAULT 0,
    [DiagnosticEkrani] INTEGER NOT NULL DEFAULT 0,
    [DiagnosticEkraniBoslukMiktari] INTEGER NOT NULL DEFAULT 0,
    [ModBusEkrani] INTEGER NOT NULL DEFAULT 0,
    [ModBusEkraniBoslukMiktari] INTEGER NOT NULL DEFAULT 0,
    [CanBusEkrani] INTEGER NOT NULL DEFAULT 0,
    [CanBusEkraniBoslukMiktari] INTEGER NOT NULL DEFAULT 0,
    [PIDEkrani] INTEGER NOT NULL DEFAULT 0,
    [PIDEkraniBoslukMiktari] INTEGER NOT NULL DEFAULT 0,
    [BataryaEkrani] INTEGER NOT NULL DEFAULT 0,
    [BataryaEkraniBoslukMiktari] INTEGER NOT NULL DEFAULT 0,
    [ScopeEkrani] INTEGER NOT NULL DEFAULT 0,
    [ScopeSecim] INTEGER NOT NULL DEFAULT 0,
    [ScopeRenk] TEXT NOT NULL DEFAULT '#FFFF0000',
    [GrafikNo] INTEGER NOT NULL DEFAULT 0,
    [ScaleLength] INTEGER NOT NULL DEFAULT 0
);

CREATE VIEW [V_Parametre] AS SELECT [rowid] AS [rowid], * FROM [T_Parametre];

-- ParametreTuruNesnesi: 0 OkuDecimal, 1 OkuYazDecimal, 2 OkuListe, 3 OkuYazListe, 4 YarimRadyalGrafik,
-- 5 OkuYazRadyal, 6 OkuYazCheckBox. ParametreDataType: 0 Short, 1 Word, 2 Long, 3 DWord.
INSERT INTO [T_Parametre] ([ParametreIndex], [ParametreTuruNesnesi], [ParametreAdi], [Sembol], [DataFormat], [Address], [ParametreDataType], [Scaling], [MinValue], [MaxValue], [Liste], [DijitalEkrani], [ScopeEkrani]) VALUES
    ('P01', 1, 'Maximum Speed', 'rpm', '0', 40201, 1, 1, 0, 6000, '', 1, 1),
    ('P02', 1, 'Minimum Speed', 'rpm', '0', 40202, 1, 1, 0, 6000, '', 1, 0),
    ('P03', 1, 'Acceleration Time', 's', '0.0', 40203, 1, 0.1, 0, 100, '', 1, 0),
    ('P04', 1, 'Deceleration Time', 's', '0.0', 40204, 1, 0.1, 0, 100, '', 1, 0),
    ('P05', 0, 'Bus Voltage', 'V', '0.0', 40205, 1, 0.1, 0, 100, '', 1, 1),
    ('P07', 1, 'Current Limit', 'A', '0.0', 40207, 1, 0.1, 0, 300, '', 1, 1),
    ('P52', 3, 'Control Mode', '', '0', 40252, 1, 1, 0, 2, 'Speed;Torque;Position', 1, 0),
    ('P107', 4, 'Board Temperature', '°C', '0', 40307, 0, 1, -40, 150, '', 1, 1),
    ('P108', 5, 'Temperature Limit', '°C', '0', 40308, 1, 1, 0, 100, '', 1, 0);

INSERT INTO [T_Parametre] ([ParametreIndex], [ParametreTuruNesnesi], [ParametreAdi], [Sembol], [Address], [ParametreDataType], [MaxValue], [Liste], [TrueDeger], [FalseDeger], [CikislarEkrani]) VALUES
    ('P48', 6, 'Relay Output', '', 40248, 1, 1, '', 1, 0, 1),
    ('P66', 3, 'Relay Function', '', 40266, 1, 2, 'Fault;Run;Brake', 1, 0, 1),
    ('P09', 2, 'Input State', '', 40209, 1, 1, 'Off;On', 1, 0, 1),
    ('P76', 1, 'Contactor Delay', 'ms', 40276, 1, 5000, '', 1, 0, 1);

INSERT INTO [T_Parametre] ([ParametreIndex], [ParametreTuruNesnesi], [ParametreAdi], [Sembol], [DataFormat], [Address], [ParametreDataType], [Scaling], [MinValue], [MaxValue], [Liste], [MotorEkrani]) VALUES
    ('P51', 3, 'Feedback Type', '', '0', 40251, 1, 1, 0, 2, 'Hall;Encoder;Sensorless', 1),
    ('P58', 0, 'Feedback Speed', 'rpm', '0', 40258, 0, 1, -6000, 6000, '', 1),
    ('P20', 1, 'Pole Pairs', '', '0', 40220, 1, 1, 1, 32, '', 1),
    ('P21', 1, 'Rated Current', 'A', '0.0', 40221, 1, 0.1, 0, 300, '', 1),
    ('P34', 4, 'Motor Current', 'A', '0', 40234, 0, 0.1, 0, 300, '', 1);

INSERT INTO [T_Parametre] ([ParametreIndex], [ParametreTuruNesnesi], [ParametreAdi], [Sembol], [DataFormat], [Address], [ParametreDataType], [Scaling], [MinValue], [MaxValue], [Liste], [AdvancedEkrani]) VALUES
    ('P93', 1, 'Current Offset U', '', '0', 40293, 0, 1, -1000, 1000, '', 1),
    ('P94', 0, 'Current Gain U', '', '0.000', 40294, 1, 0.001, 0, 2, '', 1),
    ('P85', 6, 'Brake Enable', '', '0', 40285, 1, 1, 0, 1, '', 1),
    ('P110', 2, 'Brake State', '', '0', 40310, 1, 1, 0, 1, 'Released;Engaged', 1);

INSERT INTO [T_Parametre] ([ParametreIndex], [ParametreTuruNesnesi], [ParametreAdi], [Sembol], [DataFormat], [Address], [ParametreDataType], [Scaling], [MinValue], [MaxValue], [Liste], [DiagnosticEkrani]) VALUES
    ('P105', 2, 'Hall State', '', '0', 40305, 1, 1, 0, 7, '0;1;2;3;4;5;6;7', 1),
    ('P92', 0, 'Run Time', 'h', '0', 40292, 3, 1, 0, 4294967295, '', 1),
    ('P111', 0, 'Encoder Position', '', '0', 40311, 2, 1, -2147483648, 2147483647, '', 1),
    ('P116', 1, 'Encoder Offset', '', '0', 40316, 0, 1, -32768, 32767, '', 1);

INSERT INTO [T_Parametre] ([ParametreIndex], [ParametreTuruNesnesi], [ParametreAdi], [Sembol], [DataFormat], [Address], [ParametreDataType], [Scaling], [MinValue], [MaxValue], [Liste], [ModBusEkrani]) VALUES
    ('P40', 1, 'Slave Address', '', '0', 40240, 1, 1, 1, 247, '', 1),
    ('P41', 3, 'Baud Rate', '', '0', 40241, 1, 1, 0, 3, '9600;19200;38400;115200', 1);

INSERT INTO [T_Parametre] ([ParametreIndex], [ParametreTuruNesnesi], [ParametreAdi], [Sembol], [DataFormat], [Address], [ParametreDataType], [Scaling], [MinValue], [MaxValue], [Liste], [CanBusEkrani]) VALUES
    ('P42', 1, 'Node ID', '', '0', 40242, 1, 1, 1, 127, '', 1),
    ('P43', 2, 'Bus State', '', '0', 40243, 1, 1, 0, 2, 'Stopped;Pre-operational;Operational', 1);

INSERT INTO [T_Parametre] ([ParametreIndex], [ParametreTuruNesnesi], [ParametreAdi], [Sembol], [DataFormat], [Address], [ParametreDataType], [Scaling], [MinValue], [MaxValue], [Liste], [PIDEkrani]) VALUES
    ('P22', 1, 'Speed Kp', '', '0.00', 40222, 1, 0.01, 0, 100, '', 1),
    ('P23', 1, 'Speed Ki', '', '0.00', 40223, 1, 0.01, 0, 100, '', 1),
    ('P24', 5, 'Speed Reference', '%', '0', 40224, 1, 1, 0, 100, '', 1);

INSERT INTO [T_Parametre] ([ParametreIndex], [ParametreTuruNesnesi], [ParametreAdi], [Sembol], [DataFormat], [Address], [ParametreDataType], [Scaling], [MinValue], [MaxValue], [Liste], [BataryaEkrani]) VALUES
    ('P150', 0, 'Battery Voltage', 'V', '0.0', 40350, 1, 0.1, 0, 100, '', 1),
    ('P151', 1, 'Low Battery Limit', 'V', '0.0', 40351, 1, 0.1, 0, 100, '', 1),
    ('P152', 4, 'State of Charge', '%', '0', 40352, 1, 1, 0, 100, '', 1);

CREATE TABLE [T_CihazParametreEslesme] (
    [CihazId] INTEGER NOT NULL,
    [ParametreId] INTEGER NOT NULL,
    [Secim] INTEGER
);

INSERT INTO [T_CihazParametreEslesme] ([CihazId], [ParametreId], [Secim]) SELECT 512, [rowid], 1 FROM [T_Parametre];

CREATE TABLE [T_EsnekListe] (
    [TipId] INTEGER NOT NULL,
    [Deger] INTEGER NOT NULL,
    [Adi_Tr] TEXT NOT NULL,
    [Adi_En_US] TEXT NOT NULL,
    [IslemTamamlandi] BOOLEAN NOT NULL DEFAULT 0
);

-- TipId 1: hall tanıma işlem durumları (Deger 0..n-1, sürücünün bildirdiği kod);
-- TipId 2: hall sensör konfigürasyonları.
INSERT INTO [T_EsnekListe] ([TipId], [Deger], [Adi_Tr], [Adi_En_US], [IslemTamamlandi]) VALUES
    (1, 0, 'Bekleniyor', 'Waiting', 0),
    (1, 1, 'Tanıma başladı', 'Identification started', 0),
    (1, 2, 'Sensörler okunuyor', 'Reading sensors', 0),
    (1, 3, 'Tanıma tamamlandı', 'Identification completed', 1),
    (2, 0, '120 derece', '120 degrees', 0),
    (2, 1, '60 derece', '60 degrees', 0);

CREATE TABLE [T_DilCevirisi] (
    [Kodu] TEXT NOT NULL,
    [Adi_Tr] TEXT NOT NULL,
    [Adi_En_US] TEXT NOT NULL
);

CREATE VIEW [V_DilCevirisi] AS
    SELECT [Kodu], CASE (SELECT [Dil] FROM [T_Ayarlar] WHERE [rowid] = 1) WHEN 1 THEN [Adi_Tr] ELSE [Adi_En_US] END AS [Dil]
    FROM [T_DilCevirisi];
