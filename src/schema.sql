CREATE TABLE [dbo].[TarazJari] (
    [Code] NVARCHAR(50),
    [TDate] NVARCHAR(20),
    [EDate] NVARCHAR(50),
    [MCode] NVARCHAR(50),
    [MTitle] NVARCHAR(500),
    [Gardesh_Bedehkar] DECIMAL(20,2),
    [Gardesh_Bestankar] DECIMAL(20,2),
    [Mande_Bedehkar] DECIMAL(20,2),
    [Mande_Bestankar] DECIMAL(20,2)
)
CREATE TABLE [dbo].[TarazMabna] (
    [Code] NVARCHAR(50),
    [TDate] NVARCHAR(20),
    [EDate] NVARCHAR(50),
    [MCode] NVARCHAR(50),
    [MTitle] NVARCHAR(500),
    [Gardesh_Bedehkar] DECIMAL(20,2),
    [Gardesh_Bestankar] DECIMAL(20,2),
    [Mande_Bedehkar] DECIMAL(20,2),
    [Mande_Bestankar] DECIMAL(20,2)
)
CREATE TABLE [dbo].[PeymanDarJaryan] (
    [Code] NVARCHAR(50),
    [MCode] NVARCHAR(50),
    [TDate] NVARCHAR(20),
    [Cost] DECIMAL(20,2)
)
CREATE TABLE [dbo].[Financial_Resources] (
    [Code] NVARCHAR(50),
    [Unit] INT,
    [Title] INT,
    [Description] NVARCHAR(1000),
    [TDate] NVARCHAR(20),
    [E_Euro] DECIMAL(20,2),
    [E_Rial] DECIMAL(20,2)
)
CREATE TABLE [dbo].[CostItems] (
    [Code] NVARCHAR(50)
)
CREATE TABLE [dbo].[DebtItems] (
    [Code] NVARCHAR(50)
)
CREATE TABLE [dbo].[Debt_Items] (
    [MCode] NVARCHAR(50),
    [MTitle] NVARCHAR(500),
    [NField] INT
)
CREATE TABLE [dbo].[Statement_Main] (
    [Statement_Date] NVARCHAR(20),
    [TaskMaster_Confirmed_Rial_C] DECIMAL(20,2),
    [TaskMaster_Confirmed_Euro_C] DECIMAL(20,2),
    [TaskMaster_Confirmed_Date] NVARCHAR(20)
)
