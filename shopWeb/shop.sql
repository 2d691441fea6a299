CREATE DATABASE shop 
 ON PRIMARY(name=shop_data, filename = 'data\shop_data.mdf', size=3,	maxsize=5, filegrowth=10%) 
 log on(name=shop_log, filename='data\shop_log.ldf',size=3,maxsize=20,filegrowth=1) 

Go
USE [shop] 

Go
CREATE TABLE [Brand] (
[ID] uniqueidentifier CONSTRAINT PKey_Brand_ID PRIMARY KEY ,
 [Name] nvarchar(50)   NULL
) ON [PRIMARY]


Go
EXECUTE sp_addextendedproperty N'MS_Description', N'品牌', N'user', N'dbo', N'table', N'Brand', NULL, NULL
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'编号', N'user', N'dbo', N'table', N'Brand', N'column', N'ID' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'名称', N'user', N'dbo', N'table', N'Brand', N'column', N'Name' 
Go
CREATE TABLE [Dept] (
[ID] uniqueidentifier CONSTRAINT PKey_Dept_ID PRIMARY KEY ,
 [Name] nvarchar(50)   NULL,
 [ParentID] uniqueidentifier   NULL
) ON [PRIMARY]


Go
EXECUTE sp_addextendedproperty N'MS_Description', N'部门', N'user', N'dbo', N'table', N'Dept', NULL, NULL
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'编号', N'user', N'dbo', N'table', N'Dept', N'column', N'ID' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'名称', N'user', N'dbo', N'table', N'Dept', N'column', N'Name' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'上级部门ID', N'user', N'dbo', N'table', N'Dept', N'column', N'ParentID' 
Go
CREATE TABLE [Goods] (
[ID] uniqueidentifier CONSTRAINT PKey_Goods_ID PRIMARY KEY ,
 [Name] nvarchar(50)   NULL,
 [GoodsSortID] uniqueidentifier   NULL,
 [OwnerID] uniqueidentifier   NULL,
 [Title] nvarchar(200)   NULL,
 [BrandID] uniqueidentifier   NULL,
 [Describe] ntext   NULL,
 [Picture] nvarchar(200)   NULL,
 [Amount] int   NULL,
 [Price] int   NULL,
 [SaleState] int   NULL
) ON [PRIMARY]


Go
EXECUTE sp_addextendedproperty N'MS_Description', N'商品', N'user', N'dbo', N'table', N'Goods', NULL, NULL
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'编号', N'user', N'dbo', N'table', N'Goods', N'column', N'ID' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'名称', N'user', N'dbo', N'table', N'Goods', N'column', N'Name' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'商品类别ID', N'user', N'dbo', N'table', N'Goods', N'column', N'GoodsSortID' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'所有者ID', N'user', N'dbo', N'table', N'Goods', N'column', N'OwnerID' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'标题', N'user', N'dbo', N'table', N'Goods', N'column', N'Title' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'品牌ID', N'user', N'dbo', N'table', N'Goods', N'column', N'BrandID' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'描述', N'user', N'dbo', N'table', N'Goods', N'column', N'Describe' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'图片', N'user', N'dbo', N'table', N'Goods', N'column', N'Picture' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'数量', N'user', N'dbo', N'table', N'Goods', N'column', N'Amount' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'价格', N'user', N'dbo', N'table', N'Goods', N'column', N'Price' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'销售状态', N'user', N'dbo', N'table', N'Goods', N'column', N'SaleState' 
Go
CREATE TABLE [GoodsSort] (
[ID] uniqueidentifier CONSTRAINT PKey_GoodsSort_ID PRIMARY KEY ,
 [Name] nvarchar(50)   NULL,
 [ParentID] uniqueidentifier   NULL
) ON [PRIMARY]


Go
EXECUTE sp_addextendedproperty N'MS_Description', N'商品类别', N'user', N'dbo', N'table', N'GoodsSort', NULL, NULL
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'编号', N'user', N'dbo', N'table', N'GoodsSort', N'column', N'ID' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'名称', N'user', N'dbo', N'table', N'GoodsSort', N'column', N'Name' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'上级类别ID', N'user', N'dbo', N'table', N'GoodsSort', N'column', N'ParentID' 
Go
CREATE TABLE [OrderForm] (
[ID] uniqueidentifier CONSTRAINT PKey_OrderForm_ID PRIMARY KEY ,
 [Name] nvarchar(50)   NULL,
 [GoodsID] uniqueidentifier   NULL,
 [PurchaserID] uniqueidentifier   NULL,
 [BuyState] int   NULL
) ON [PRIMARY]


Go
EXECUTE sp_addextendedproperty N'MS_Description', N'订单', N'user', N'dbo', N'table', N'OrderForm', NULL, NULL
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'编号', N'user', N'dbo', N'table', N'OrderForm', N'column', N'ID' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'名称', N'user', N'dbo', N'table', N'OrderForm', N'column', N'Name' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'商品ID', N'user', N'dbo', N'table', N'OrderForm', N'column', N'GoodsID' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'购买者ID', N'user', N'dbo', N'table', N'OrderForm', N'column', N'PurchaserID' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'定购状态', N'user', N'dbo', N'table', N'OrderForm', N'column', N'BuyState' 
Go
CREATE TABLE [User] (
[ID] uniqueidentifier CONSTRAINT PKey_User_ID PRIMARY KEY ,
 [Name] nvarchar(50)   NULL,
 [Sex] int   NULL,
 [Address] nvarchar(200)   NULL,
 [Mobile] nvarchar(50)   NULL,
 [Tel] nvarchar(50)   NULL,
 [DeptID] uniqueidentifier   NULL
) ON [PRIMARY]


Go
EXECUTE sp_addextendedproperty N'MS_Description', N'用户', N'user', N'dbo', N'table', N'User', NULL, NULL
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'编号', N'user', N'dbo', N'table', N'User', N'column', N'ID' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'名称', N'user', N'dbo', N'table', N'User', N'column', N'Name' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'性别', N'user', N'dbo', N'table', N'User', N'column', N'Sex' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'地址', N'user', N'dbo', N'table', N'User', N'column', N'Address' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'手机', N'user', N'dbo', N'table', N'User', N'column', N'Mobile' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'电话', N'user', N'dbo', N'table', N'User', N'column', N'Tel' 
Go
EXECUTE sp_addextendedproperty N'MS_Description', N'部门ID', N'user', N'dbo', N'table', N'User', N'column', N'DeptID' 
Go
ALTER TABLE [Dept]  WITH NOCHECK ADD
	CONSTRAINT [FK_Dept_ParentID_Dept] FOREIGN KEY (	[ParentID]	)
	REFERENCES [dbo].[Dept] (	[ID]	)

Go
ALTER TABLE [Goods]  WITH NOCHECK ADD
	CONSTRAINT [FK_Goods_GoodsSortID_GoodsSort] FOREIGN KEY (	[GoodsSortID]	)
	REFERENCES [dbo].[GoodsSort] (	[ID]	)

Go
ALTER TABLE [Goods]  WITH NOCHECK ADD
	CONSTRAINT [FK_Goods_OwnerID_User] FOREIGN KEY (	[OwnerID]	)
	REFERENCES [dbo].[User] (	[ID]	)

Go
ALTER TABLE [Goods]  WITH NOCHECK ADD
	CONSTRAINT [FK_Goods_BrandID_Brand] FOREIGN KEY (	[BrandID]	)
	REFERENCES [dbo].[Brand] (	[ID]	)

Go
ALTER TABLE [GoodsSort]  WITH NOCHECK ADD
	CONSTRAINT [FK_GoodsSort_ParentID_GoodsSort] FOREIGN KEY (	[ParentID]	)
	REFERENCES [dbo].[GoodsSort] (	[ID]	)

Go
ALTER TABLE [OrderForm]  WITH NOCHECK ADD
	CONSTRAINT [FK_OrderForm_GoodsID_Goods] FOREIGN KEY (	[GoodsID]	)
	REFERENCES [dbo].[Goods] (	[ID]	)

Go
ALTER TABLE [OrderForm]  WITH NOCHECK ADD
	CONSTRAINT [FK_OrderForm_PurchaserID_User] FOREIGN KEY (	[PurchaserID]	)
	REFERENCES [dbo].[User] (	[ID]	)

Go
ALTER TABLE [User]  WITH NOCHECK ADD
	CONSTRAINT [FK_User_DeptID_Dept] FOREIGN KEY (	[DeptID]	)
	REFERENCES [dbo].[Dept] (	[ID]	)

Go
insert into [Dept](ID,Name,ParentID) values('00000000-0000-0000-0000-000000000001','总部','00000000-0000-0000-0000-000000000001')
Go
insert into [GoodsSort](ID,Name,ParentID) values('00000000-0000-0000-0000-000000000002','全部商品','00000000-0000-0000-0000-000000000002')
