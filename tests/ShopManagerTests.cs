/*
 * Saves the six shop entities through their managers as one linked graph. The graph is a
 * self-parented Dept and GoodsSort, a Brand, a User in the Dept, Goods that refers to all of
 * these, and an OrderForm for those goods and that user. It then loads the order back and follows
 * its references and enums several levels deep. After that it renames the user, finds it with
 * GetALL and with PQL, deletes the order, and changes a price with raw SQL.
 */
using System;
using System.Linq;
using shop.Entity;
using shop.Enums;
using shop.Logic;
using Xunit;

// The shop's managers on the shop's tables (shopWeb/shop.sql), through the SQL Server stand-in.
[Collection("shop database")]
public class ShopManagerTests
{
    [Fact]
    public void ManagersKeepTheSixEntitiesWithTheirReferencesAndEnums()
    {
        string run = Guid.NewGuid().ToString("n").Substring(0, 8);
        // The ID is set by hand so the department's self-reference has a key to point to when Add
        // stores it.
        Dept dept = new Dept { ID = Guid.NewGuid(), Name = "dept-" + run };
        dept.Parent = dept;
        new DeptManager().Add(dept);
        GoodsSort sort = new GoodsSort { ID = Guid.NewGuid(), Name = "sort-" + run };
        sort.Parent = sort;
        new GoodsSortManager().Add(sort);
        Brand brand = new Brand { Name = "brand-" + run };
        new BrandManager().Add(brand);
        UserManager users = new UserManager();
        User user = new User { Name = "user-" + run, Sex = Sex.women, Dept = dept };
        users.Add(user);
        Goods goods = new Goods { Name = "goods-" + run, Brand = brand, GoodsSort = sort, Owner = user, Price = 12, SaleState = SaleState.OnOffer };
        new GoodsManager().Add(goods);
        OrderFormManager orders = new OrderFormManager();
        OrderForm order = new OrderForm { Name = "order-" + run, Goods = goods, Purchaser = user, BuyState = BuyState.Payment };
        orders.Add(order);

        // GetByID fills in the references, so the chains order → goods → sort → parent and order →
        // purchaser → dept → parent can all be followed from one load.
        OrderForm loaded = orders.GetByID(order.ID);
        Assert.Equal(BuyState.Payment, loaded.BuyState);
        Assert.Equal(SaleState.OnOffer, loaded.Goods.SaleState);
        Assert.Equal(brand.Name, loaded.Goods.Brand.Name);
        Assert.Equal(sort.Name, loaded.Goods.GoodsSort.Parent.Name);
        Assert.Equal(dept.Name, loaded.Purchaser.Dept.Parent.Name);
        Assert.Equal(Sex.women, loaded.Goods.Owner.Sex);

        user.Name = "renamed-" + run;
        users.Update(user);
        Assert.Contains(users.GetALL().Cast<User>(), u => u.Name == user.Name);
        string pql = "select [$" + typeof(User).AssemblyQualifiedName + "$] from [User] where Name = '" + user.Name + "'";
        Assert.Equal(user.ID, ((User)users.Find(pql)[0]).ID);
        orders.Delete(order);
        Assert.Null(orders.GetByID(order.ID));

        // ExecSql returns the number of rows changed. The price goes from 12 to 13, and GetByID
        // reads the new value.
        Assert.Equal(1, PersisterHelper.BaseManager.ExecSql("update [Goods] set Price = Price + 1 where Name = '" + goods.Name + "'"));
        Assert.Equal(13, new GoodsManager().GetByID(goods.ID).Price);
    }
}
